/*
 * A labelled stat row with two setup paths. One resolves the title and unit from text ids and
 * formats an integer value. The other takes the value and unit as ready-made strings and uses them
 * unchanged.
 */
using UnityEngine;


public class StatTeamItemUI : MonoBehaviour
{
    [SerializeField] UILabel title;
    [SerializeField] UILabel value;
    [SerializeField] UILabel unitText;

    public void Init(int titleTextId, int itemValue, int unitTextId)
    {
        title.text = GameData.UITextRepository.Instance.GetText(titleTextId);
        value.text = GameDataUtility.GetNumberString(itemValue);
        unitText.text = GameData.UITextRepository.Instance.GetText(unitTextId);
    }

    public void Init(int titleTextId, string itemValueText, string unitString)
    {
        title.text = GameData.UITextRepository.Instance.GetText(titleTextId);
        value.text = itemValueText;
        unitText.text = unitString;
    }
}
