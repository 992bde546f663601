/*
 * One entry in the equipment collection tree, showing either an item with a star background and a
 * selection marker, or an empty placeholder. A click broadcasts a CollectionTreeItemClickMessage
 * that carries no item data.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class CollectionEquipTreeUnit : ItemBasicInfo {
    #region Component references
    [SerializeField] private GameObject StarBg;
    [SerializeField] private GameObject Selected;
    [SerializeField] private GameObject Empty;
    #endregion

    public void Init(ItemData itemData, bool isSelected)
    {
        base.InitBasicInfo(itemData);
        this.StarBg.SetActive(true);
        this.SetSelected(isSelected);
        this.Empty.SetActive(false);
    }
    
    public void InitEmpty() {
        this.InitBasicEmpty();
        // Renames the GameObject itself, so empty entries appear as "Empty".
        base.name = "Empty";
        this.StarBg.SetActive(false);
        this.Selected.SetActive(false);
        this.Empty.SetActive(true);
    }

    public void SetSelected( bool isSelected )
    {
        this.Selected.SetActive(isSelected);
    }

    public void OnClickItem() {
        MessagingSystem.Instance.TriggerMessage(new CollectionTreeItemClickMessage());
    }
}
