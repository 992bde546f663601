/*
 * Shows one tag as a grid cell, with its icons, a background chosen by colour type and, in team
 * mode, a count out of three. While the cell is pressed, a tooltip with the tag's name is shown.
 * InitHero and InitTeam set the owned or count state, then share InitCommon, which looks up the
 * tag's display data and turns on the background whose colorType matches. ShowHighlighted uses the
 * same match to mark a tag as gained or lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroTagUnit : MonoBehaviour
{
    /// <summary>
    /// One background variant per colour type; only the variant matching the tag's ColorType is
    /// shown.
    /// </summary>
    [Serializable]
    public class TagBg
    {
        public int colorType;

        public GameObject bg;

        public GameObject highlighted_bg;

        public GameObject highlighted_up;

        public GameObject highlighted_down;

        public UILabel countLabel;
    }

    [SerializeField]
    private List<TagBg> TagTypeBg;

    [SerializeField]
    private GameObject Activated;

    [SerializeField]
    private UISprite IconDisabled;

    [SerializeField]
    private UISprite IconActivated;

    [SerializeField]
    private UILabel CountDisabled;

    [SerializeField]
    private GameObject Highlighted;

    [SerializeField]
    private GameObject RedHighlighted;

    private bool TeamMode;

    private string mTooltipText = string.Empty;

    /// <summary>
    /// Kept as a field because InitCommon copies it into every background's count label.
    /// </summary>
    private string countText = string.Empty;

    public void InitHero(int tagId, bool isOwned)
    {
        InitCommon(tagId);
        Activated.SetActive(isOwned);
        CountDisabled.text = string.Empty;
    }

    public void InitTeam(int tagId, int activeCount)
    {
        // Activated at three or more; a count of 2 shows "2/3" without the Activated marker.
        Activated.SetActive(activeCount >= 3);
        countText = activeCount + "/3";
        CountDisabled.text = countText;
        // Runs after countText is set, so the count labels receive the new value.
        InitCommon(tagId);
    }

    private void InitCommon(int tagId)
    {
        TagRepresentationCsv tagRepresentationCsv = A._J_TagRepresentationCsvRepositories.instance.Find(tagId);
        // With no display data for the tag, the unit's name, icons and backgrounds stay as they
        // were.
        if (tagRepresentationCsv != null)
        {
            // Zero-padded to three digits, so 7 becomes "007" and alphabetic grid sorting follows
            // tag id.
            base.name = tagId.ToString("D3");
            mTooltipText = tagRepresentationCsv.TagName;
            NGUIService.SetUISprite("NewGameUI", tagRepresentationCsv.IconActivated, IconActivated, false);
            IconActivated.MakePixelPerfect();
            NGUIService.SetUISprite("NewGameUI", tagRepresentationCsv.IconDisabled, IconDisabled, false);
            IconDisabled.MakePixelPerfect();
            foreach (TagBg item in TagTypeBg)
            {
                bool flag = item.colorType == tagRepresentationCsv.ColorType;
                item.bg.SetActive(flag);
                item.countLabel.gameObject.SetActive(flag);
                item.countLabel.text = countText;
            }
        }
    }

    public void OnPressed()
    {
        CommonUIManager.Instance.ShowTooltip(mTooltipText);
    }

    public void OnReleased()
    {
        CommonUIManager.Instance.CloseTooltip();
    }

    public void ShowHighlighted(int tagId, bool bEnable, bool bRedEnable)
    {
        TagRepresentationCsv tagRepresentationCsv = A._J_TagRepresentationCsvRepositories.instance.Find(tagId);
        if (tagRepresentationCsv != null)
        {
            foreach (TagBg item in TagTypeBg)
            {
                if (item.colorType == tagRepresentationCsv.ColorType)
                {
                    // The shared highlight shows for either state, the up marker for a gained tag
                    // and the down marker for a lost one.
                    item.highlighted_bg.SetActive(bEnable || bRedEnable);
                    item.highlighted_up.SetActive(bEnable);
                    item.highlighted_down.SetActive(bRedEnable);
                }
                else
                {
                    item.highlighted_bg.SetActive(false);
                    item.highlighted_up.SetActive(false);
                    item.highlighted_down.SetActive(false);
                }
            }
        }
    }
}
