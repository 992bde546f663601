/*
 * Chase battle UI that titles the screen with the stage's team name and binds each team's
 * portraits. It marks the hero with the highest total power on each side. It hides the continue
 * popup and shows pause only when the current tutorial id is zero or less. The battle scene then
 * uses it to find portraits, open the chase result popup, play the boss warning for the first
 * enemy, and show or hide the continue prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleChaseUIComponent : BattleUIComponent
{
    [SerializeField]    UILabel UI_Title;

	// 용병 초상화
	[SerializeField]	HeroPortrait[] AllyPortraits;
	[SerializeField]	HeroPortrait[] EnemyPortraits;

	[SerializeField]	UIGrid AllyPortraitGrid;
	[SerializeField]	UIGrid EnemyPortraitGrid;

	// 시나리오 진행상태
	[SerializeField]    GameObject[]    PVEStars;
	[SerializeField]    GameObject      StarCenterPanel;

	[SerializeField]    BattleChaseContinuePopup    ContinuePopup;


	int starCount;

	// 즉시 업데이트를 위한 플래그.
	public bool ForceUpdateTimeLabel = false;

	public override void Initialize(SceneBattle _parent, VALMEBEX.GameLogic.Data.MatchSetting setting)
	{
		if (setting == null)
			throw new System.ArgumentNullException("setting");

		base.Initialize(_parent, setting);

		SpecterChaseTable table = SpecterChaseCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);

		UI_Title.text = (table != null) ? GameData.UITextRepository.Instance.GetText(table.team_name_id) : string.Empty;

		// 아군 정보 초기화.
		int idxPortrait = 0;
		int idxAceActor = -1;
		int maxCombatPoint = 0;

		foreach (var actor in this.Parent.ActorComponent.LeftTeamActors)
		{
			AllyPortraits[idxPortrait].Initialize(actor, _parent, false);

			// The view actor at position idxPortrait is paired with the logic hero at the same
			// index, so both lists must share one order.
			var logicData = this.Parent.LogicComponent.Battle.LeftTeam.GetHero(idxPortrait);

			// Only a strictly greater power wins, so ties keep the earlier hero and a team whose
			// powers are all zero or less gets no marker; e.g. powers 1200, 1500, 1500 mark index
			// 1.
			if (logicData != null && logicData.TotalPower > maxCombatPoint)
			{
				idxAceActor = idxPortrait;
				maxCombatPoint = logicData.TotalPower;
			}

			++idxPortrait;
		}
		if (idxAceActor >= 0)
			AllyPortraits[idxAceActor].ShowAceMarker(true);

		// 적군 정보 초기화.
		idxPortrait = 0;
		idxAceActor = -1;
		maxCombatPoint = 0;

		foreach (var actor in this.Parent.ActorComponent.RightTeamActors)
		{
			EnemyPortraits[idxPortrait].Initialize(actor, _parent, false);

			var logicData = this.Parent.LogicComponent.Battle.RightTeam.GetHero(idxPortrait);

			if (logicData != null && logicData.TotalPower > maxCombatPoint)
			{
				idxAceActor = idxPortrait;
				maxCombatPoint = logicData.TotalPower;
			}

			++idxPortrait;
		}
		if (idxAceActor >= 0)
			EnemyPortraits[idxAceActor].ShowAceMarker(true);

		// 그리드 재정렬
		AllyPortraitGrid.Reposition();
		EnemyPortraitGrid.Reposition();

		starCount = 3;
		ForceUpdateTimeLabel = false;

		if (Button_Pause != null)
		{
			Button_Pause.SetActive(TutorialManager.Instance.GetCurrentTutorialId() <= 0);
		}

		ContinuePopup.gameObject.SetActive(false);
	}

	/// <summary>
	/// Allies are searched first, then enemies; null when no portrait has the id.
	/// </summary>
	internal override HeroPortrait FindPortrait(VALMEBEX.GameLogic.Logic.EntityId id)
    {
		// 아군팀과 상대팀의 포트레잇을 모두 검사한다
		for (int i = 0; i < AllyPortraits.Length; i++)
		{
			if (AllyPortraits[i].OwnerId == id)
				return AllyPortraits[i];
		}

		for (int i = 0; i < EnemyPortraits.Length; i++)
		{
			if (EnemyPortraits[i].OwnerId == id)
				return EnemyPortraits[i];
		}

        return null;
    }

    /// <summary>
    /// UI를 관리하는 클래스에서 리소스를 직접 연결을 시도하고 있다:)
    /// </summary>
    private void AssertUIObjects()
    {
        DebugTools.Assert(UI_Title, "Assert!");
    }

    public override void ShowResultPopup()
    {
        SceneManager.Instance.ShowPopup<SceneCommonSpecterChaseResult>(
            PopupType.StageResultSpecterChase,
            (result) =>
            {
                // The popup is filled in its callback with the battle summary, a null second
                // argument, the selected stage and the scene's reserved rank-up info.
                result.Init(Parent.LogicComponent.Summary, null, GamePlayer.Instance.selectedStage, Parent.ReservedRankUpInfo);
            });
    }

	public override void ShowBossWarning()
    {
        // The warning uses the first member of the right-hand logic team.
        var actor = Parent.LogicComponent.Battle.RightTeam.Members.First();
        if (actor == null)
            return;

        string areaName = string.Empty;

        SpecterChaseTable table = SpecterChaseCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);

        // Specter 경우에는 해당 팀 이름이 적힌다
        areaName = GameData.UITextRepository.Instance.GetText(103001) + " : " + ((table != null) ? GameData.UITextRepository.Instance.GetText(table.team_name_id) : string.Empty);

        // The area line joins text 103001 and the team name, leaving the name empty when the stage
        // has no table.
        StartCoroutine(ShowBossWarningUIPanel(actor.HeroId, areaName));
	}

    System.Collections.IEnumerator ShowBossWarningUIPanel(int heroId, string areaName)
    {
        // 데이터
        SkinClientCSV skinCSV = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
        // Without a default skin for the hero, the coroutine waits one frame and ends without
        // creating the panel.
        if (skinCSV == null)
        {
            yield return null;
            yield break;
        }

        // The panel goes under the scene's UI root, and its textures and labels are then found by
        // fixed child paths, so those paths must exist in the prefab.
        var panel = NGUITools.AddChild(Parent.trUIRoot.gameObject, BossWarningUIPanel);
        panel.SetActive(true);

        // 세팅
        UITexture characterTexture = panel.transform.FindChild("Top/Character").GetComponent<UITexture>();
        UITexture character1Texture = panel.transform.FindChild("bottom/Character02").GetComponent<UITexture>();

        // Both textures come from the skin's texture folder, e.g. folder X gives
        // Textures/HeroUI/X/ING_Boss_thumb_1 and ING_Boss_thumb_2.
        string characterPath = "Textures/HeroUI/" + skinCSV.textureDir + "/ING_Boss_thumb_1";
        string character1Path = "Textures/HeroUI/" + skinCSV.textureDir + "/ING_Boss_thumb_2";

        characterTexture.mainTexture = ResourceWrapper.Load(characterPath, typeof(Texture)) as Texture;
        character1Texture.mainTexture = ResourceWrapper.Load(character1Path, typeof(Texture)) as Texture;

        UILabel areaTxt = panel.transform.FindChild("CharacterTxt/PlaceTxt").GetComponent<UILabel>();
        UILabel characterTxt = panel.transform.FindChild("CharacterTxt/CharacterName").GetComponent<UILabel>();

        HeroClientCSV data = HeroClientCSVRepository.Instance.Find(heroId);
        characterTxt.text = (data != null) ? data.localname : string.Empty;

        areaTxt.text = areaName;

        // 연출
        yield return new WaitForSeconds(3);
        yield return null;
    }

	public override void ShowAskContinuePopup()
    {
        // The popup is activated before Init because Init starts a coroutine, which Unity does not
        // allow on an inactive GameObject.
        ContinuePopup.gameObject.SetActive(true);
        ContinuePopup.Init(Parent);
    }

	public override void CloseAskContinuePopup()
    {
        ContinuePopup.gameObject.SetActive(false);

    }
}
