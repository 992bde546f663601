/*
 * Pages through raid groups three slots at a time. Init reads the group count and resets to the
 * first page. Each page change recomputes the arrow buttons and refills the slots from the ordered
 * key list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaidGroupListPanel : MonoBehaviour
{
    [SerializeField]
    GameObject ButtonPrev_Base;
    [SerializeField]
    GameObject ButtonPrev;
    [SerializeField]
    GameObject ButtonNext_Base;
    [SerializeField]
    GameObject ButtonNext;

    [SerializeField]
    List<UnitRaidGroupList> GroupList;

    int RaidCount;
    int CurrentPageIndex;
    int MaxPageIndex;
    /// <summary>
    /// Page stride, used both for the key offset and for MaxPageIndex, independent of how many
    /// slots GroupList holds.
    /// </summary>
    int ScrollVIewCount = 3;

    void Start ()
    {
	}
	
	void Update ()
    {
	}

    public void Init()
    {
        CurrentPageIndex = 0;
        RaidCount = GamePlayer.Instance.RaidComponent.GetRaidListCount();
        // Example: 7 raids give ceil(7/3) = 3, so MaxPageIndex = 2; with no raids it becomes -1
        // and the next arrow stays hidden.
        MaxPageIndex = Mathf.CeilToInt(RaidCount / (float)ScrollVIewCount) - 1;
        SetButtons();
        RefreshList();
    }

    void RefreshList()
    {
        if (GroupList == null || GroupList.Count < 1)
            return;

        List<string> groupKeys = GamePlayer.Instance.RaidComponent.GetRaidListKeys();
        if (groupKeys == null)
            return;

        int index = 0;
        for (int i = 0; i < GroupList.Count; ++i)
        {
            if (GroupList[i] == null)
                continue;
            index = CurrentPageIndex * ScrollVIewCount + i;
            if (index < groupKeys.Count)
            {
                GroupList[i].SetRaidGroup(groupKeys[index]);
            }
            else
            {
                // Slots past the last key get an empty key; for example, page 2 of 7 raids fills
                // only slot 0, with key 6.
                GroupList[i].SetRaidGroup(string.Empty);
            }

        }

    }

    #region on click
    public void OnNextPage()
    {
        // There is no bounds check here; showing ButtonNext and ButtonPrev only when a move is
        // possible keeps the index within 0..MaxPageIndex.
        CurrentPageIndex++;
        SetButtons();
        RefreshList();
    }

    public void OnPrevPage()
    {
        CurrentPageIndex--;
        SetButtons();
        RefreshList();
    }
    #endregion

    void SetButtons()
    {
        // Both arrow bases appear only when there are more raids than fit on one page; the arrows
        // themselves then show according to the page position.
        if (ButtonPrev_Base)
            ButtonPrev_Base.SetActive(RaidCount > ScrollVIewCount);
        if (ButtonNext_Base)
            ButtonNext_Base.SetActive(RaidCount > ScrollVIewCount);
        if (ButtonPrev)
            ButtonPrev.SetActive(this.CurrentPageIndex > 0);
        if (ButtonNext)
            ButtonNext.SetActive(this.CurrentPageIndex < this.MaxPageIndex);
    }
}
