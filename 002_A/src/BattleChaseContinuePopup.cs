/*
 * Continue prompt for chase battles. Init stores the battle scene and lists the remaining enemy
 * heroes as thumbnails. From the stage's chase rule, it shows the cost and enables the continue
 * button only when the player can pay. The thumbnail list is kept and grown across calls, so a
 * later Init reuses earlier thumbnails. Giving up or continuing hides the popup and hands the
 * choice back to the battle scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class BattleChaseContinuePopup : MonoBehaviour
{
    [SerializeField] UILabel TimeLeft;	    //뷰타임 타이머
    [SerializeField] UILabel ContinueInfo;
    [SerializeField] UILabel ContinueCost;
    [SerializeField] GameObject ContinueButton;
    [SerializeField] UILabel ContinueCostDisabled;
    [SerializeField] GameObject ContinueButtonDisabled;
    [SerializeField] UIGrid EnemyGrid;

    [SerializeField] GameObject HeroThumbPrefab;

    SceneBattle BattleHandler;
    int remainTime;

    List<HeroPortraitChaseContinue> EnemyThumbList = new List<HeroPortraitChaseContinue>();

    public void Init(SceneBattle handler)
    {
        BattleHandler = handler;

        remainTime = 0;

        // 정보 설정
        var rule = SpecterChaseCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);
        
        // Enemy thumbnails are built before the rule check, so they show even when the stage has
        // no rule.
        SetEnemyList();

        if (rule != null)
        {
            ContinueInfo.text = GameData.UITextRepository.Instance.GetText(104017, rule.ContinueCostCurrencyAmount.ToString());

            var meEnough = GamePlayer.Instance.CheckMyCurrency((Assets.GameClient.Script.Base.CurrencyType)rule.ContinueCostCurrencyType, rule.ContinueCostCurrencyAmount);
            ContinueButton.SetActive(meEnough);
            ContinueButtonDisabled.SetActive(!meEnough);
            ContinueCost.text = rule.ContinueCostCurrencyAmount.ToString();
            ContinueCostDisabled.text = rule.ContinueCostCurrencyAmount.ToString();
        }

        StartCoroutine(SetRemainTime());
    }

    void SetEnemyList()
    {
        if (EnemyThumbList.Count < BattleHandler.ActorComponent.RightTeamActors.Count())
        {
            // Only the shortfall is created; e.g. 2 stored thumbnails and 5 enemy actors add 3.
            int newly = BattleHandler.ActorComponent.RightTeamActors.Count() - EnemyThumbList.Count;

            for (int i = 0; i < newly; i++)
            {
                var thumb = NGUIService.AddChild<HeroPortraitChaseContinue>(EnemyGrid.gameObject, HeroThumbPrefab);

                if (thumb != null)
                    EnemyThumbList.Add(thumb);
            }
        }

        int idx = 0;
        foreach (var enemy in BattleHandler.ActorComponent.RightTeamActors)
        {
            var logicActor = BattleHandler.LogicComponent.Battle.Logic.FindHero(enemy.EntityId);

            // Enemies without a logic hero, the one equal to Battle.Hero2.Instance and token
            // heroes get no thumbnail and do not advance idx.
            if (logicActor == null || logicActor == Battle.Hero2.Instance || logicActor.Token)
                continue;

            HeroPortraitChaseContinue thumb = EnemyThumbList[idx++];

            thumb.gameObject.SetActive(true);
            thumb.Initialize(enemy, BattleHandler, false);
        }

        // Thumbnails past the last filled slot are hidden, so leftovers from an earlier, larger
        // list stay off screen.
        for (int i = idx; i < EnemyThumbList.Count; i++)
        {
            EnemyThumbList[i].gameObject.SetActive(false);
        }

        EnemyGrid.Reposition();
    }

    IEnumerator SetRemainTime()
    {
        // Updates the label once per second until remainTime reaches zero; a zero time (the popup
        // waits for the player) shows no count.
        while (remainTime > 0)
        {
            yield return new WaitForSeconds(1);
            remainTime--;
            TimeLeft.text = remainTime.ToString();
        }
    }

    //버튼에 의한 호출

    public void OnClickGiveup()
    {
        gameObject.SetActive(false);
        BattleHandler.DenyContinue();
    }

    public void OnClickContinue()
    {
        var rule = SpecterChaseCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);

        // Currency is checked again at click time; without a rule the continue goes ahead with no
        // check.
        if (rule != null)
        {
            var meEnough = GamePlayer.Instance.CheckMyCurrency((Assets.GameClient.Script.Base.CurrencyType)rule.ContinueCostCurrencyType, rule.ContinueCostCurrencyAmount);
            if (!meEnough)
            {
                // When the player cannot pay, a confirm popup is shown and this popup stays open.
                SceneManager.Instance.ShowConfirmPopup(28005, string.Empty, string.Empty, null);

                return;
            }
        }

        gameObject.SetActive(false);
        BattleHandler.ConfirmContinue();
    }
}
