/*
 * List row that adds amount and bonus display to the base row: the goods amount, a "+ bonus" label
 * shown only for a positive bonus, and a struck-through amount before the bonus.
 */
using UnityEngine;

public class UnitIAPList : UnitIAPBase
{
    [SerializeField] private GameObject BonusObject;
    [SerializeField] private UILabel BonusAmountLabel;
    [SerializeField] private UILabel GoodsAmountLabel;
    [SerializeField] private UILabel BeforeAmountLabel; //[s]이벤트 6000[-]

    public override void Init(IAPInformationTable table)
    {
        base.Init(table);

        // The base Init hides the row on null, so the extra labels are only set for a real table.
        if (table != null)
        {
            SetBonus(table);
            SetAmountLabel(table);
        }
    }

    private void SetBonus(IAPInformationTable table)
    {
        this.BonusObject.SetActive(table.BonusAmount > 0);
        // The bonus label text is filled even when the object is hidden for a zero bonus.
        this.BonusAmountLabel.text = string.Format("+ {0}", GameData.UITextRepository.Instance.GetText(22120, table.BonusAmount.ToString("N0")));
    }

    private void SetAmountLabel(IAPInformationTable table)
    {
        if (GoodsAmountLabel)
            GoodsAmountLabel.text = (table.Goods.Amount > 0) ? GameData.UITextRepository.Instance.GetText(22120, table.Goods.Amount.ToString("N0")) : string.Empty;

        if (table.BonusAmount > 0)
        {
            // The pre-bonus amount is Goods.Amount minus BonusAmount. For example, 6,600 total
            // with a 600 bonus shows 6,000 inside NGUI's [s] strikethrough tags.
            BeforeAmountLabel.text = string.Format("[s]{0}[-]", GameData.UITextRepository.Instance.GetText(22120, (table.Goods.Amount - table.BonusAmount).ToString("N0")));
        }
        else
        {
            BeforeAmountLabel.text = string.Empty;
        }
    }
}
