/*
 * Looks up an item by numeric id or, failing that, by local name, and shows its whole grade line
 * in a row of grade slots. The searched item, every base item reached backward through
 * FindBaseItem, and every item reached forward through ElevationId are each placed in the slot for
 * their grade. All slots are reset first, so items left over from a previous search never remain.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using UnityEngine.UI;

public class SceneItemTree : MonoBehaviour
{
    [SerializeField]
    private ItemIconUI[] ItemGrade;

    private void Awake()
    {
        // Tooltip handlers are added once here, so later calls to Init on the slots reuse them.
        for (int i = 0; i < ItemGrade.Length; ++i)
        {
            ItemGrade[i].AddTooltipHandler();
        }
    }

    public void OnSubmitInput()
    {
        int id = 0;
        ItemData item = null;
        // Input that parses as an int is treated as an item id. Anything else is looked up by
        // local name.
        if (int.TryParse(UIInput.current.value, out id))
        {
            item = ItemDataRepository.Instance.Find(id);
        }
        else
        {
            item = ItemDataRepository.Instance.FindLocalName(UIInput.current.value);
        }

        if (item == null)
        {
            // If no item matches, a confirm popup is shown and the slots are left unchanged.
            SceneManager.Instance.ShowConfirmPopup(10402
                                                 , string.Empty
                                                 , string.Empty
                                                 , null);
        }
        else
        {
            for (int i = 0; i < ItemGrade.Length; ++i)
            {
                ItemGrade[i].Init(0
                                , string.Empty
                                , "없음"
                                , 0
                                , false
                                , 0
                                , false
                                , string.Empty);
            }

            SetItemInfo(item);

            ItemData item_organic = item;
            // This loop ends when a lookup returns null. That last null is passed to SetItemInfo,
            // which ignores it.
            do
            {
                item_organic = ItemDataRepository.Instance.FindBaseItem(item_organic.ItemId);
                SetItemInfo(item_organic);

            } while (item_organic != null);

            ItemData item_elevation = item;
            do
            {
                item_elevation = ItemDataRepository.Instance.Find(item_elevation.ElevationId);
                SetItemInfo(item_elevation);

            } while (item_elevation != null);
        }
    }

    private void SetItemInfo(ItemData itemData)
    {
        if (itemData == null)
            return;

        int itemGrade = (int)itemData.Grade;

        // Only grades 1 through 6 have slots. The slot index is grade minus 1, so grade 6 needs a
        // sixth array entry.
        if (itemGrade > 6 || itemGrade <= 0)
            return;

        int index = itemGrade - 1;

        ItemGrade[index].Init(itemGrade
                            , itemData.IconName
                            , itemData.LocalEquipName
                            , 0
                            , false
                            , 0
                            , false
                            , string.Empty);
        ItemGrade[index].name = "item_6_" + itemData.ItemId.ToString() + "_0";
    }

    public void OnClickGotoMain()
    {
        SceneManager.Instance.ChangeScene("SceneMain", false);
    }
}
