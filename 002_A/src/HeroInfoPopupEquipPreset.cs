/*
 * Lets the player save a hero's currently equipped items into one of several preset slots, or load
 * a saved preset back onto the hero. ShowSavePreset and ShowLoadPreset set IsSaveMode and then run
 * OnInit. OnInit finds the hero's type first, then builds the labels, the buttons, the
 * current-equipment row and the preset row. It has to go in that order because the button labels
 * and the storage key both use the hero type. Presets are kept as client string data keyed by hero
 * type and slot, so heroes of the same type share them. Loading sends an equipment change to the
 * server, while saving only rewrites that string.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using UnityEngine;
using A;
using Assets.GameClient.Script.Base;

public class HeroInfoPopupEquipPreset : PanelBase
{
    [SerializeField]
    UILabel Title;

    [SerializeField]
    UILabel Desc;

    [SerializeField]
    GameObject[] PresetButtons;

    [SerializeField]
    Transform Arrows;

		[SerializeField]
	GameObject ItemIconPref;

    [SerializeField]
    UIGrid PresetItemGrid;

    [SerializeField]
    GameObject PresetItemIconPref;

    [SerializeField]
    UIGrid CurrentItemGrid;

    [SerializeField]
    GameObject ButtonSave;

    [SerializeField]
    GameObject ButtonLoad;

    /// <summary>
    /// Preset slot index from 0 to 4, in PresetButtons order; OnInit does not reset it, so the
    /// popup reopens on the last chosen slot.
    /// </summary>
    int SelectedSlot = 0;
    int SelectedHeroIndex = 0;

    bool IsSaveMode = false;

    List<Transform> PresetIconList = new List<Transform>();
    /// <summary>
    /// One preset icon per item slot, where icon i shows entry i of the saved index list.
    /// </summary>
    List<EquipPresetIconUI> PresetItemIconList = new List<EquipPresetIconUI>();
    List<Transform> CurrentIconList = new List<Transform>();

    /// <summary>
    /// Hero type of SelectedHeroIndex; it is part of the preset storage key and the button labels,
    /// so it must be set before either is used.
    /// </summary>
    HeroTypes SelectedHeroTypes = HeroTypes.All;

    public void ShowSavePreset(int heroIndex)
    {
        IsSaveMode = true;
        OnInit(heroIndex);
    }

    public void ShowLoadPreset(int heroIndex)
    {
        IsSaveMode = false;
        OnInit(heroIndex);
    }

    /// <summary>
    /// SetHeroType must run before SetButtons and RefreshPreset, which read SelectedHeroTypes, and
    /// the caller must already have set IsSaveMode for the labels, arrow and buttons.
    /// </summary>
    void OnInit(int heroIndex)
    {
        Show();

        SetHeroType(heroIndex);
        SetLables();
        SetArrow();
        SetButtons();
        SetCurrentItems();
        RefreshPreset();
    }

    void SetHeroType(int heroIndex)
    {
        SelectedHeroIndex = heroIndex;
        var hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(SelectedHeroIndex);
        HeroData data = HeroDataRepository.Instance.Find(hero.HeroId);

        SelectedHeroTypes = data.HeroType;
    }

    void SetLables()
    {
        Title.text = GameData.UITextRepository.Instance.GetText(IsSaveMode ? 17400 : 17401);
        Desc.text = GameData.UITextRepository.Instance.GetText(IsSaveMode ? 17410 : 17411);
    }

    void SetArrow()
    {
        Arrows.localRotation = IsSaveMode ? new Quaternion(0, 0, 180, 0) : new Quaternion();
    }

    void SetButtons()
    {
        ButtonSave.SetActive(IsSaveMode);
        ButtonLoad.SetActive(!IsSaveMode);

        for (int i = 0; i < PresetButtons.Length; ++i)
        {
            // Every label under button i gets the hero type name plus the 1-based slot number,
            // e.g. the button at index 2 shows the type name followed by 3.
            UILabel[] LabelList = PresetButtons[i].GetComponentsInChildren <UILabel>();
            foreach (var label in LabelList)
            {
                label.text = string.Format("{0} {1}", GameDataUtility.GetHeroTypeString(SelectedHeroTypes), (i + 1).ToString());
            }
        }
    }

    void ChangeSlot(int slot)
    {
        SelectedSlot = slot;

        RefreshPreset();
    }

    void SetCurrentItems()
    {
        // The row is rebuilt only when it does not already hold five icons, so later openings
        // reuse the existing icons.
        if (CurrentIconList.Count != 5)
        {
            CreateIcons(CurrentItemGrid, CurrentIconList);
        }

        PlayerHero playerHero =  GamePlayer.Instance.HeroesComponent.FindPlayerHero(SelectedHeroIndex);
        
				// An item index of 0 means the equip position is empty, so its icon is hidden
				// instead of drawn.
				for(int i = 0; i < playerHero.ItemIndexList.Count; ++i)
				{
						int itemIndex = playerHero.ItemIndexList[i];
						CurrentIconList[i].gameObject.SetActive(itemIndex != 0);

						if (itemIndex != 0)
						{
                                PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
                                NGUIService.SetCommonIcon(CurrentIconList[i], 6, equipItem.ItemId, equipItem.EnchantCount, true);
						}
				}
    }

    /// <summary>
    /// Clears the grid and its list, then adds one ItemIconPref per ItemSlot from Weapon through
    /// Accessory, so list positions follow slot order.
    /// </summary>
    void CreateIcons(UIGrid grid, List<Transform> list)
    {
        if (grid == null)
        {
            return;
        }

        NGUIService.DestroyAllChildUI(grid.transform);

        list.Clear();

        for (int i = (int)ItemSlot.Weapon; i <= (int)ItemSlot.Accessory; ++i)
        {
            GameObject iconObj = NGUITools.AddChild(grid.gameObject, ItemIconPref);
            list.Add(iconObj.transform);
        }

        grid.Reposition();
    }

    void RefreshPreset()
    {
        for (int i = 0; i < PresetButtons.Length; ++i)
        {
            PresetButtons[i].transform.FindChild("Active").gameObject.SetActive(i == SelectedSlot);
        }

        if (PresetItemIconList.Count != 5)
        {
            CreateDisabledSlots();
        }

        // Each saved index, including 0, is passed to the matching preset icon together with the
        // hero index.
        List<int> presetIndexList = GetSavedPresetItemIndexList();
        for (int i = 0; i < presetIndexList.Count; ++i)
        {
            int index = presetIndexList[i];

            PresetItemIconList[i].SetEquipPresetIcon(index, SelectedHeroIndex);
        }
    }

    void CreateDisabledSlots()
    {
        NGUIService.DestroyAllChildUI(PresetItemGrid.transform);

        PresetItemIconList.Clear();

        for (int i = (int)ItemSlot.Weapon; i <= (int)ItemSlot.Accessory; ++i)
        {
            GameObject presetIconObj = NGUITools.AddChild(PresetItemGrid.gameObject, PresetItemIconPref);

            PresetItemIconList.Add(presetIconObj.GetComponent<EquipPresetIconUI>());
        }

        PresetItemGrid.Reposition();
    }

    /// <summary>
    /// Parses the stored string for the current type and slot, e.g. "12_0_34_0_7" becomes [12, 0,
    /// 34, 0, 7]; a piece that is not an integer becomes 0, and a missing or empty string gives one
    /// 0 per slot from Weapon to Accessory.
    /// </summary>
    List<int> GetSavedPresetItemIndexList()
    {
        List<int> returnList = new List<int>();

        string str = GetSavedPresetItemString();
        if (string.IsNullOrEmpty(str))
        {
            for (int i = (int)ItemSlot.Weapon; i <= (int)ItemSlot.Accessory; ++i)
            {
                returnList.Add(0);
            }
        }
        else
        {
            string[] arr = str.Split('_');
            for (int i = 0; i < arr.Length; ++i)
            {
                int test;
                if (int.TryParse(arr[i], out test))
                {
                    returnList.Add(test);
                }
                else
                {
                    returnList.Add(0);
                }
            }
        }

        return returnList;
    }

    string GetSavedPresetItemString()
    {
        // The key combines hero type and slot in the same format SavePresetItemIndexList writes,
        // so the third button reads "preset_<type>_2".
        return GamePlayer.Instance.GetClientStringData(string.Format("preset_{0}_{1}", SelectedHeroTypes, SelectedSlot));
    }

    void SavePresetItemIndexList()
    {
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(SelectedHeroIndex);

        // The hero's equip list is copied and joined with '_', e.g. [12, 0, 34] becomes "12_0_34",
        // which is the format GetSavedPresetItemIndexList splits.
        List<int> saveList = new List<int>(playerHero.ItemIndexList);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendFormat("{0}", saveList[0]);
        for (int i = 1; i < saveList.Count; ++i)
        {
            sb.AppendFormat("_{0}", saveList[i]);
        }

        GamePlayer.Instance.SetClientStringData(string.Format("preset_{0}_{1}", SelectedHeroTypes, SelectedSlot), sb.ToString(), true);
    }

    /// <summary>
    /// Parameterless entry points, so each of the five preset buttons can select its own slot
    /// index, 0 through 4.
    /// </summary>
    public void ChangeSlot1()
    {
        ChangeSlot(0);
    }

    public void ChangeSlot2()
    {
        ChangeSlot(1);
    }

    public void ChangeSlot3()
    {
        ChangeSlot(2);
    }

    public void ChangeSlot4()
    {
        ChangeSlot(3);
    }

    public void ChangeSlot5()
    {
        ChangeSlot(4);
    }

    /// <summary>
    /// Checks whether any preset item is worn by a different hero. The first such item opens an
    /// OK/Cancel popup whose OK runs ConfirmLoad; if there is none, ConfirmLoad runs at once. Empty
    /// entries and items missing from the inventory are skipped.
    /// </summary>
    public void OnClickLoad()
    {
        var list = GetSavedPresetItemIndexList();
        for (int i = 0; i < list.Count; ++i)
        {
            int index = list[i];

            if (index == 0)
            {
                continue;
            }

            var hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(SelectedHeroIndex);
            var item = GamePlayer.Instance.InvenEquipComponent.Find(index);
            if (item != null)
            {
                if (item.EquipedHeroIndex != 0 && item.EquipedHeroIndex != SelectedHeroIndex)
                {
                    SceneManager.Instance.ShowOkCancelPopup(10131,
                            new EventDelegate(ConfirmLoad),
                            null);
                    return;
                }
            }
        }

        ConfirmLoad();
    }

    /// <summary>
    /// Builds the list sent to the server. An entry whose item is worn by another hero is replaced
    /// with what the selected hero has in that position, so that item stays where it is. All other
    /// entries, including 0 and items not found, are sent unchanged.
    /// </summary>
    void ConfirmLoad()
    {
        var list = GetSavedPresetItemIndexList();
        for (int i = 0; i < list.Count; ++i)
        {
            int index = list[i];

            if (index == 0)
            {
                continue;
            }

            var hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(SelectedHeroIndex);
            var item = GamePlayer.Instance.InvenEquipComponent.Find(index);
            if (item != null)
            {
                if (item.EquipedHeroIndex != 0 && item.EquipedHeroIndex != SelectedHeroIndex)
                {
                    list[i] = hero.ItemIndexList[i];
                            continue;
                }
            }
        }

        // The popup hides right after sending the request and showing network loading; it does not
        // wait for a reply.
        SendManager.SendHeroSetEquipment(SelectedHeroIndex, list);
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

        Hide();
    }


    /// <summary>
    /// An empty slot is saved directly, while an occupied one asks first; Cancel passes no
    /// callback, so the stored preset is left untouched.
    /// </summary>
    public void OnClickSave()
    {
        string preset = GetSavedPresetItemString();

        if (string.IsNullOrEmpty(preset))
        {
            ConfirmSave();
        }
        else
        {
            SceneManager.Instance.ShowOkCancelPopup(10132,
                    new EventDelegate(ConfirmSave),
                    null);
        }
    }

    void ConfirmSave()
    {
        SavePresetItemIndexList();

        Hide();
    }
}
