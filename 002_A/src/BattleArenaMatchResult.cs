/*
 * Fills the arena set-result panel each time it is enabled. It reads up to three set outcomes from
 * the arena component and counts wins and losses. From those counts it sets the defeat animation
 * flag, the opening sound, the shield row, the result text, the rank-change group and the medal
 * label. The outcomes stay in matchresult, so PlayBattleSound can later play the win sound for won
 * sets only.
 */
using UnityEngine;


public class BattleArenaMatchResult : PanelBase
{
    //승리/패배횟수에 따른 방패 표시

    [System.Serializable]
    public class MatchResultShield
    {
        public GameObject GroupObject;
        public GameObject[] WinShields;
        public GameObject[] LoseShields;

        /// <summary>
        /// Walks the win shields by index and shows either the win or the lose shield in each slot,
        /// so results needs at least as many entries as WinShields has.
        /// </summary>
        public void SetShields(bool[] results)
        {
            for(int i = 0; i < WinShields.Length; i++)
            {
                WinShields[i].SetActive(results[i]);
                LoseShields[i].SetActive(!results[i]);
            }
        }
    }
    [SerializeField] MatchResultShield RoundCount3;
    [SerializeField] MatchResultShield RoundCount2;

    [SerializeField] UILabel ResultText;	//위에 승/패 텍스트



    [System.Serializable]
    public class RankChange
    {
        public GameObject GroupObject;
        public UILabel ChangeAmount;

        public void SetChangeAmount(int rankChange)
        {
            ChangeAmount.text = GameData.UITextRepository.Instance.GetText(10542, GamePlayer.Instance.ArenaComponent.LevelUpDown.ToString());
        }
    }
    [SerializeField] RankChange RankChangeUp;
    [SerializeField] RankChange RankChangeDown;
    [SerializeField] GameObject NoRankChange;
    [SerializeField] UIWidget[] EarnedMedalAlignObjects;
    [SerializeField] UILabel EarnedMeal;
    [SerializeField] Animator PopupAnimator;

    int winCount = 0;
    int loseCount = 0;

    [SerializeField()]
    string MatchWinSoundName = string.Empty;
    [SerializeField()]
    string MatchLoseSoundName = string.Empty;
    [SerializeField()]
    string BattleWinSoundName = string.Empty;

    bool[] matchresult = new bool[3] { false, false, false };

    #region MonoBehaviour
    void Awake()
    {
    }
    #endregion

    protected override void OnEnable()
    {
        Init();
    }


    void Init()
    {
        winCount = 0;
        loseCount = 0;
        for (int i = 0; i < 3; ++i)
        {
            bool isWin = false;

            // Sets are numbered from 1 while matchresult is indexed from 0; a set with no stored
            // result counts toward neither total and leaves its slot unchanged.
            if(GamePlayer.Instance.ArenaComponent.TryGetArenaSetResult(i + 1, out isWin) == true)
            {
                if (isWin)
                    winCount++;
                else
                    loseCount++;

                matchresult[i] = isWin;
            }
        }

        // A tie counts as a win here, e.g. one win and one loss gives isDefeat false.
        var isDefeat = winCount < loseCount;
        PopupAnimator.SetBool("IsDefeat", isDefeat);
        SoundEffectManager.Instance.PlayClip(isDefeat ? MatchLoseSoundName : MatchWinSoundName);

        // (승/패) 상태에 따라 "휘장 활성화, BGM" 재생
        RoundCount3.GroupObject.SetActive((winCount + loseCount) == 3);
        RoundCount2.GroupObject.SetActive((winCount + loseCount) == 2);

        // With three results the three-shield row is filled; any other total goes to the
        // two-shield row, which reads only the first two entries.
        if((winCount + loseCount) == 3)
            RoundCount3.SetShields(matchresult);
        else
            RoundCount2.SetShields(matchresult);

        //승/패 텍스트 (박스에 텍스트)
        if(winCount == 0)
            ResultText.text = GameData.UITextRepository.Instance.GetText(90131, loseCount.ToString());
        else if (loseCount == 0)
            ResultText.text = GameData.UITextRepository.Instance.GetText(90130, winCount.ToString());
        else
            ResultText.text = GameData.UITextRepository.Instance.GetText(90126, winCount.ToString(), loseCount.ToString());

        //랭크 상승/하락 표시

        RankChangeUp.GroupObject.SetActive(GamePlayer.Instance.ArenaComponent.LevelUpDown > 0);
        RankChangeDown.GroupObject.SetActive(GamePlayer.Instance.ArenaComponent.LevelUpDown < 0);

        // Both groups receive the amount; only the one matching the sign of LevelUpDown is
        // visible.
        RankChangeUp.SetChangeAmount(GamePlayer.Instance.ArenaComponent.LevelUpDown);
        RankChangeDown.SetChangeAmount(GamePlayer.Instance.ArenaComponent.LevelUpDown);
        NoRankChange.SetActive(GamePlayer.Instance.ArenaComponent.LevelUpDown == 0);

        //하단 아이템

        NGUIService.AlignObjectsPositionWidth(0, 10, EarnedMedalAlignObjects[0], EarnedMedalAlignObjects[1]);

        // N0 adds group separators and no decimals under the current culture, e.g. 12345 becomes
        // 12,345.
        EarnedMeal.text = GameData.UITextRepository.Instance.GetText(90129, GamePlayer.Instance.ArenaComponent.EarnedMedal.ToString("N0"));
    }

    public void PlayBattleSound(int order)
    {
        // order is the 0-based set index; e.g. with win, loss, win, orders 0 and 2 play the sound
        // while 1, or any order of 3 or more, do not.
        if(order < (winCount + loseCount) && matchresult[order] == true)
            SoundEffectManager.Instance.PlayClip(BattleWinSoundName);
    }
}
