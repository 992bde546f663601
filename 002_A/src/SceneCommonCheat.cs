/*
 * Debug command panel: submitted text is tried as a local skin preview command and also sent to
 * the server as a cheat, then the panel hides. The last command persists across enables, and the
 * server time label updates every frame.
 */
using UnityEngine;

public class SceneCommonCheat : PanelBase
{
    public UILabel cheatLabel;
    [SerializeField]
    private UILabel ServerTimeLabel;

    public string Command { get; set; }

    // Use this for initialization
    void Start()
    {
        // Placeholder shown until a command is submitted.
        Command = "Touch here and input";
        if (cheatLabel)
        {
            cheatLabel.text = Command;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (cheatLabel)
        {
            cheatLabel.text = Command;
            // Both the label and its UIInput get the last command, so reopening shows it again.
            cheatLabel.GetComponent<UIInput>().value = Command;
        }
    }

    public void OnSubmit()
    {
        if (cheatLabel)
        {
            Command = cheatLabel.text;
            HandleLocalCheat(Command);
            SendManager.SendCheat(Command);
        }
        Hide();
    }

    public void MsgClicked()
    {
        if (UICamera.currentTouch.current == null)
        {
            return;
        }

        string clickedObjName = UICamera.currentTouch.current.name;

        // Neither button submits here; both just hide the panel.
        if (clickedObjName == "ButtonClose")
        {
            this.Hide();
        }
        else if (clickedObjName == "ButtonEnter")
        {
            this.Hide();
        }
    }

    void Update()
    {
        if (ServerTimeLabel)
        {
            ServerTimeLabel.text = string.Format("{0}\n{1}", GamePlayer.Instance.serverTime.ToLongDateString(), GamePlayer.Instance.serverTime.ToLongTimeString());
        }
    }

    void HandleLocalCheat(string cheatCode)
    {
        string[] splittedCheat = cheatCode.Split(new char[] { ' ' });

        int skinId;
        // Needs exactly three space-separated words with skin second and a number third: for x
        // skin 12, skin 12 is looked up and, if found, the skill preview scene opens with its
        // hero, that skin and the ultimate slot.
        if (splittedCheat.Length == 3
            && splittedCheat[1].Equals(@"skin")
            && int.TryParse(splittedCheat[2], out skinId))
        {
            SkinClientCSV skinCSV = SkinClientRepository.Instance.Find(skinId);
            if (skinCSV != null)
            {
                GamePlayer.Instance.SkillPresetCasterHeroId = skinCSV.HeroId;
                GamePlayer.Instance.SkillPresetCasterSkinId = skinId;
                GamePlayer.Instance.SkillPresetCastingSkill = VALMEBEX.GameLogic.Character.SkillSlots.Ultimate;
                SceneManager.Instance.ChangeScene("SceneBattleSkill");
            }
        }
    }
}
