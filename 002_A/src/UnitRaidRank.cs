/*
 * Fills one row of a raid ranking list, or of a training damage list. The static Init and
 * InitForTraining fetch the row component from a given object and forward to the instance methods
 * of the same name. A ranking row takes its rank, name and damage from a RaidRanking entry and
 * marks the player's own row with label colors and a background object. Both kinds switch the
 * alternating background by the isEven flag.
 */
using UnityEngine;

public class UnitRaidRank : MonoBehaviour {
	
	#region SerializeField

    [SerializeField]
    private UILabel rankNumber = null ;

    [SerializeField]
    private UILabel teamName = null ;

    [SerializeField]
    private UILabel damage = null ;

    [SerializeField]
    private GameObject myRankBackground = null;

    [SerializeField]
    private UISprite EvenBg = null;

	#endregion

    /// <summary>
    /// Colors for the player's own row versus other rows: the top and bottom gradients of the rank
    /// and name labels, and the damage text color.
    /// </summary>
    private Color32 MineColorTop = new Color32(255, 204, 114, 255);
    private Color32 MineColorBottom = new Color32(255, 204, 114, 255);
    private Color32 MineDamage = new Color32(205, 30, 1, 255);
    private Color32 NotMineColorTop = new Color32(178, 178, 178, 255);
    private Color32 NotMineColorBottom = new Color32(178, 178, 178, 255);
    private Color32 NotMineDamage = new Color32(210, 94, 30, 255);

    /// <summary>ListのUIを初期化する</summary>
    public static UnitRaidRank Init(GameObject gameObj, RaidRanking data, bool isEven)
    {
        // Returns null for a missing object; an object that is present is expected to carry
        // UnitRaidRank.
        if (gameObj == null)
        {
			// obj == null
            return null;
        }

        UnitRaidRank component = gameObj.GetComponent<UnitRaidRank>() ;                    
        component.Init(data, isEven);

        return component ;
    }

    /// <summary>
    /// 大陸BOSS弱点をつくHPDamageのUIを初期化する
    /// </summary>
    public static UnitRaidRank InitForTraining(GameObject gameObj, string category, string damageValue, bool isEven)
    {
        if (gameObj != null)
        {
            UnitRaidRank component = gameObj.GetComponent<UnitRaidRank>() ;
            component.InitForTraining(category, damageValue, isEven);

            return component;
        }

        return null ;
    }

    private void ShowEvenBg(bool show)
    {
        if (EvenBg != null)
        {
            EvenBg.enabled = show;
        }
    }

    public void Init(RaidRanking data, bool isEven)
    {
        if (data != null)
        {
            rankNumber.text = data.Ranking.ToString();

            // The row belongs to the player when the entry's account number equals the player's
            // account id.
            bool isMine = (data.AccountNo == GamePlayer.Instance.AccountId);

            rankNumber.gradientTop = isMine ? MineColorTop : NotMineColorTop;
            rankNumber.gradientBottom = isMine ? MineColorBottom : NotMineColorBottom;
            
            teamName.text = data.UserName ;

            teamName.gradientTop = isMine ? MineColorTop : NotMineColorTop;
            teamName.gradientBottom = isMine ? MineColorBottom : NotMineColorBottom;
            
            
            // Damage is shown with digit grouping and the rate as a whole percent: Damage 12345
            // and Rate 0.256 show as 12,345(26%) under a culture that uses comma separators.
            damage.text = string.Format("{0}({1})", data.Damage.ToString("N0"), data.Rate.ToString("P0"));            
            damage.color = (isMine == true) ? MineDamage : NotMineDamage;

            myRankBackground.SetActive(data.AccountNo == GamePlayer.Instance.AccountId);
        }
        else
        {
            // A null entry blanks the texts and hides the own-row background, but keeps whatever
            // label colors were set earlier.
            rankNumber.text = string.Empty;
            teamName.text = string.Empty;
            damage.text = string.Empty;
            myRankBackground.SetActive(false);
        }

        ShowEvenBg(isEven);
	}

    /// <summary>
    /// The category goes to the name label and the preformatted damage to the damage label; the
    /// rank label and colors are left as they are.
    /// </summary>
    public void InitForTraining(string category, string damageValue, bool isEven)
    {
        if (teamName != null)
        {
            teamName.text = category;
        }
        if (damage != null)
        {
            damage.text = damageValue;
        }

        ShowEvenBg(isEven);
    }
}
