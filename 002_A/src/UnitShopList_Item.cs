/*
 * Shows an item description in a shop row and toggles the row's visibility.
 */
using UnityEngine;

public class UnitShopList_Item : MonoBehaviour
{
    [SerializeField] private UILabel Desc = null;



    public void Show(string desc)
    {
        Desc.text = desc;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
