/*
 * Shows a hero's skins as a scrolling grid of thumbnails and keeps the selected skin in step with
 * the detail view. Subclasses call the protected RefreshSkinThumbList overload with a player hero
 * and a hero id. It filters the skin table to that hero, sorts the result, reuses pooled SkinThumb
 * objects and hides the spares. When any thumb is touched, the message listener stores the skin id
 * in SelectedSkinId and calls the RefreshSkinInfo hook, which subclasses override to fill the stat
 * rows and call RefreshTag. The thumbnail pool and the stat rows are destroyed together in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using UnityEngine;

public class HeroInfoSkinTabBase : MonoBehaviour
{
    [SerializeField] private UIScrollView SkinListScroll;
    [SerializeField] private UIGrid SkinListGrid;
    [SerializeField] private GameObject SkinListPref;
    [SerializeField] public UIGrid SkinStatGrid;
    [SerializeField] public List<SkinStatListBase> SkinStatList;
    [SerializeField] public GameObject NoStatAnounce;
    [SerializeField] private GameObject TagParent;
    [SerializeField] private GameObject TagPref;
    /// <summary>
    /// Created by RefreshTag the first time a tag is found, then reused for every later skin.
    /// </summary>
    private HeroTagUnit TagUI;

    /// <summary>
    /// Id of the last touched skin; RefreshSkinThumbList compares it against each thumb to restore
    /// the selection marker.
    /// </summary>
    protected int SelectedSkinId;

    /// <summary>
    /// Pool that only grows; RefreshSkinThumbList hides entries beyond the current hero's skin
    /// count instead of destroying them.
    /// </summary>
    private readonly List<SkinThumb> SkinThumbList = new List<SkinThumb>();

    protected virtual void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(TouchSkinThumbMessage), HandleTouchSkinThumbMessage);
    }

    protected virtual void OnDestroy()
    {
        // Detaches only while the messaging singleton is still alive, so teardown never reaches
        // for Instance after it is gone.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(TouchSkinThumbMessage), HandleTouchSkinThumbMessage);

        for (int i = 0; i < SkinThumbList.Count; i++)
            Destroy(SkinThumbList[i]);
        SkinThumbList.Clear();

        for (int i = 0; i < SkinStatList.Count; i++)
            Destroy(SkinStatList[i]);
        SkinStatList.Clear();
    }

    private bool HandleTouchSkinThumbMessage(BaseMessage msg)
    {
        var message = msg as TouchSkinThumbMessage;
        if (message != null)
        {
            SelectedSkinId = message.SelectedSkinId;
            RefreshSkinInfo();
            return true;
        }

        return false;
    }

    private void CreateSkinThumbs(int count)
    {
        SkinListGrid.gameObject.SetActive(false);
        for (int i = 0; i < count; i++)
        {
            GameObject obj = NGUITools.AddChild(SkinListGrid.gameObject, SkinListPref);
            SkinThumbList.Add(obj.GetComponent<SkinThumb>());
        }
        SkinListGrid.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hook for subclasses; the base does nothing, and the protected overload below does the work.
    /// </summary>
    protected virtual void RefreshSkinThumbList()
    {
    }

    /// <summary>
    /// The base returns null; subclasses supply the hero whose ownership and equipped skin are
    /// shown.
    /// </summary>
    protected virtual PlayerHero GetPlayerHero()
    {
        return null;
    }

    protected void RefreshSkinThumbList(PlayerHero pHero, int heroId, bool bDisplayAppliedSkin)
    {
        // Collects the client skin rows whose HeroId matches, by mapping each repository id
        // through Find.
        var hSkinList = new List<SkinClientCSV>(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(SkinClientRepository.Instance.Ids, SkinClientRepository.Instance.Find), csv => csv.HeroId == heroId));
        // Sort key chain: ownership first, then grade, then skin id, then buy period. Each later
        // comparison decides only when all earlier ones return 0.
        hSkinList.Sort((first, second) =>
                       {
                           int comparison = SortingService.CompareHasSkin(pHero, first, second);

                           if (comparison != 0)
                               return comparison;

                           comparison = SortingService.CompareSkinGrade(first, second);

                           if (comparison != 0)
                               return comparison;

                           comparison = SortingService.CompareSkinId(first, second);

                           if (comparison != 0)
                               return comparison;

                           return SortingService.CompareBuyPeriod(first, second);
                       });
        // Example: 5 skins and 3 pooled thumbs give need 2, so two thumbs are created. A later
        // hero with 2 skins makes need negative, and the loop below hides thumbs 2 to 4.
        int need = hSkinList.Count - SkinThumbList.Count;
        if (need > 0)
            CreateSkinThumbs(need);

        for (int i = 0; i < SkinThumbList.Count; ++i)
            if (i < hSkinList.Count)
            {
                SkinThumbList[i].gameObject.SetActive(true);
                int idx = hSkinList[i].SkinId;
                // With no player hero, every skin counts as not purchased.
                bool isPurchased = pHero != null && pHero.HasSkin(idx);
                // When bDisplayAppliedSkin is false, no thumb is marked as equipped.
                if (bDisplayAppliedSkin)
                    SkinThumbList[i].InitSkin(idx, pHero.SkinId == idx, isPurchased);
                else
                    SkinThumbList[i].InitSkin(idx, false, isPurchased);
                // Pooled thumbs may have shown another skin before, so the marker is set again
                // from SelectedSkinId.
                SkinThumbList[i].SetSelected(SelectedSkinId == idx);
            }
            else
                SkinThumbList[i].gameObject.SetActive(false);
        // Repositioned after the activation changes so hidden thumbs leave no gaps, then the
        // scroll view returns to its start.
        SkinListGrid.Reposition();
        SkinListScroll.ResetPosition();
    }

    /// <summary>
    /// Hook called after a thumb touch; the base does nothing.
    /// </summary>
    protected virtual void RefreshSkinInfo()
    { }

    protected void RefreshTag(VALMEBEX.GameLogic.Data.SkinData data)
    {
        // Without skin data, the whole tag area is hidden.
        if(data == null)
        {
            TagParent.SetActive(false);
            return;
        }

        var tagData = VALMEBEX.GameLogic.Data.TagRepository.Instance.Find(data.TagId);

        // The tag area shows only for a known tag whose UniqueName is not "NoTag". The unit below
        // is still initialised in the "NoTag" case, just under a hidden parent.
        TagParent.SetActive(tagData != null && !tagData.UniqueName.Equals("NoTag"));

        if(tagData != null)
        {
            if(TagUI == null)
            {
                GameObject go = NGUITools.AddChild(TagParent, TagPref);
                // Scales the tag unit to 70% width and height inside the tag area.
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
                TagUI = go.GetComponent<HeroTagUnit>();
            }
            TagUI.InitHero(data.TagId, true);
        }
    }
}
