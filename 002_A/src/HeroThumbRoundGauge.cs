/*
 * Extends a hero thumbnail with a team-colored HP bar, a row of HP tick markers, selection
 * highlights and border arrows. SetHPGauge picks the left or right sprite, sets the fill ratio and
 * rebuilds the markers through CreateHPGrid. Each marker takes its depth from GaugeSprite when it
 * is created, so a later SetDepth does not move markers that already exist.
 */
using System;
using UnityEngine;

public class HeroThumbRoundGauge : HeroThumbRound
{
    private const string LeftTeamHPSpriteName = "Battle_Base/HeroThum_03";
    private const string RightTeamHPSpriteName = "Battle_Base/HeroThum_04";
    /// <summary>
    /// Matches the literal 30 used in CreateHPGrid: at or above this many 1000-HP cells, the grid
    /// switches to 10000-HP cells.
    /// </summary>
    private const int HPGridMaxCount = 30;
    [SerializeField]
    private UISprite GaugeBackSprite;
    [SerializeField]
    private UISprite GaugeSprite;
    [SerializeField]
    private UIProgressBar Gauge;
    [SerializeField]
    private GameObject LeftSelected;
    [SerializeField]
    private GameObject RightSelected;
    [SerializeField]
    private UIGrid HPGridParent;
    [SerializeField]
    private GameObject HPGridPrefab;
    [SerializeField]
    private GameObject HPGridLongPrefab;
    [SerializeField]
    private GameObject[] BorderArrowObjs;

    public void SetHPGauge(bool bLeft, long currentHP, long maxHP)
    {
        string globalAtlas = "BattleUI";
        string spriteName = (!bLeft) ? "Battle_Base/HeroThum_04" : "Battle_Base/HeroThum_03";
        NGUIService.SetUISprite(globalAtlas, spriteName, this.GaugeSprite, false);
        // The ratio is capped at 1, so an HP of 1200 against a max of 1000 shows a full bar.
        this.Gauge.value = Math.Min((float)currentHP / (float)maxHP, 1f);
        this.CreateHPGrid(maxHP);
    }

    public void CreateHPGrid(long maxHP)
    {
        if (this.HPGridParent == null)
        {
            return;
        }
        // Every call destroys the old markers and builds a fresh set.
        NGUIService.DestroyAllChildUI(this.HPGridParent.transform);
        // The markers span 72 units in total. Example: maxHP 12500 gives 13 cells of 72/12.5 =
        // 5.76 width, and indexes 0 and 10 use the long prefab.
        int num = Mathf.CeilToInt((float)maxHP / 1000f);
        float cellWidth = 72f / ((float)maxHP / 1000f);
        // Example: maxHP 45000 would need 45 cells, so it switches to 10000-HP cells, which gives
        // 5 long markers of width 72/4.5 = 16.
        if (num >= 30)
        {
            num = Mathf.CeilToInt((float)maxHP / 10000f);
            cellWidth = 72f / ((float)maxHP / 10000f);
            for (int i = 0; i < num; i++)
            {
                GameObject gameObject = NGUITools.AddChild(this.HPGridParent.gameObject, this.HPGridLongPrefab);
                gameObject.GetComponent<UISprite>().depth = this.GaugeSprite.depth + 1;
            }
        }
        else
        {
            for (int j = 0; j < num; j++)
            {
                GameObject gameObject2 = NGUITools.AddChild(this.HPGridParent.gameObject, (j % 10 != 0) ? this.HPGridPrefab : this.HPGridLongPrefab);
                gameObject2.GetComponent<UISprite>().depth = this.GaugeSprite.depth + 1;
            }
        }
        this.HPGridParent.cellWidth = cellWidth;
        this.HPGridParent.Reposition();
    }

    public void SetSelected(bool bLeft, bool bEnable)
    {
        if (bLeft)
        {
            this.LeftSelected.SetActive(bEnable);
        }
        else
        {
            this.RightSelected.SetActive(bEnable);
            // Only the right-side highlight restarts its alpha tween, and it does so on every
            // call, even when disabling.
            this.RightSelected.GetComponent<TweenAlpha>().ResetToBeginning();
            this.RightSelected.GetComponent<TweenAlpha>().PlayForward();
        }
    }

    public void SetBorderArrow(int direction)
    {
        // Only the arrow whose index equals the direction is shown; an out-of-range direction
        // hides them all.
        for (int i = 0; i < this.BorderArrowObjs.Length; i++)
        {
            this.BorderArrowObjs[i].SetActive(direction == i);
        }
    }

    public void OnClickForTargetting()
    {
        MessagingSystem.Instance.TriggerMessage(new TargetingThumbClickedMessage(base.name));
    }

    public void SetDepth(int depth)
    {
        // Places the portrait, frame, gauge background and gauge at four consecutive depths, from
        // back to front.
        this.Portrait.depth = depth;
        this.Frame.depth = depth + 1;
        this.GaugeBackSprite.depth = depth + 2;
        this.GaugeSprite.depth = depth + 3;
    }
}
