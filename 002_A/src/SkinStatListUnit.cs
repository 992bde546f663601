/*
 * One enchantable stat row in the skin detail view. Init fills the labels, then uses ownership and
 * enchant count to decide whether to show the enchant level, the enchant button, the max-enchant
 * label and the price. Pressing the button triggers a TrySkinEnchantMessage carrying the row's
 * slot. OnLevelUp replays the enchant effect animation on this row.
 */
using System.Collections;
using Assets.GameClient.Script.Base;
using UnityEngine;

/// <summary>
/// Carries only the slot index of the row whose enchant button was pressed.
/// </summary>
internal class TrySkinEnchantMessage : BaseMessage
{
    public TrySkinEnchantMessage(int slot)
    {
        Slot = slot;
    }

    public int Slot { get; set; }
}

public class SkinStatListUnit : SkinStatListBase
{
    [SerializeField] private Transform EnchantLevelObject;
    [SerializeField] private GameObject EnchantButton;
    [SerializeField] private UILabel MaxEncahntLabel;
    [SerializeField] private Animator EnchantEffectAnim;

    //강화버튼 비활성화일 때 보이는 강화금액
    [SerializeField] private UISprite EnchantPriceCurrencyType;
    [SerializeField] private UILabel EnchantPriceValue;
    [SerializeField] private UIWidget[] ButtonChildList;

    private int SkinIdx;
    private int SkinId;
    private int SlotIndex;

    private void OnEanble()
    {
        EnableEnchantEffect(false);
    }

    public override void Init(int slotIdx, VALMEBEX.GameLogic.Data.SkinOptionData optionData, bool bHasSkin, int enchantCount = 0, int maxEnchantCount = 0, SkinEnchantCostTypeCSV enchantCost = null)
    {
        try
        {
            // Stored so OnClickEnchant can report which slot was pressed.
            SlotIndex = slotIdx;

            SetStatLabels(optionData, enchantCount);

            ShowEnchantLevelObejct(bHasSkin);
            SetEnchantLevelObjectPos(bHasSkin);
            SetEnchantLevel(enchantCount, maxEnchantCount);

            //강화버튼은 해당 스킨을 가지고있고 강화가능한 횟수일 때 표시
            ShowEnchantButton(bHasSkin && enchantCount < maxEnchantCount);

            //최대강화는 해당 스킨을 가지고 있고 강화횟수가 다 찻을 경우 표시
            ShowMaxEnchantLabel(bHasSkin && enchantCount == maxEnchantCount);

            //강화비용 표시
            SetEnchantCost(enchantCost);
            

            // The effect is switched off on every Init, so a reused row never starts with a
            // leftover animation.
            EnableEnchantEffect(false);
            gameObject.SetActive(true);
        }
        catch(System.Exception e)
        {
            // A failed fill logs the error and hides the row instead of showing half-set labels.
            DebugTools.LogError(e.Message);
            DebugTools.Log(e.StackTrace);
            
            gameObject.SetActive(false);
        }
    }

    private void ShowEnchantLevelObejct(bool bShow)
    {
        EnchantLevelObject.gameObject.SetActive(bShow);
    }

    private void SetEnchantLevelObjectPos(bool bCanEnchant)
    {
        //ShowEnchantButton 비활성화 시 Thumb 라벨 옆에 붙여준다.
        EnchantLevelObject.localPosition = bCanEnchant ? new Vector3(59, 0, 0) : new Vector3(264, 0, 0);
    }

    private void ShowEnchantButton(bool bCanEnchant)
    {
        EnchantButton.SetActive(bCanEnchant);
    }

    private void ShowMaxEnchantLabel(bool bShow)
    {
        // The text is set on every call, even when the label is then hidden.
        MaxEncahntLabel.text = GameData.UITextRepository.Instance.GetText(88);
        MaxEncahntLabel.gameObject.SetActive(bShow);
    }

    //강화비용 설정 : ObjectID = DefaultStatType
    private void SetEnchantCost(SkinEnchantCostTypeCSV csv)
    {
        // A null cost clears the icon and the amount.
        if(csv != null)
        {
            var costObjData = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(csv.Kind, csv.ObjectId);
            NGUIService.SetUISprite("ItemUI", csv != null ? costObjData.IconName : string.Empty, EnchantPriceCurrencyType);
            EnchantPriceValue.text = csv.Amount.ToString("N0");
            // Realigns the button's children after the amount text changes width.
            NGUIService.AlignObjectsPositionWidth(0, 0, ButtonChildList);
        }
        else
        {
            NGUIService.SetUISprite(string.Empty, string.Empty, EnchantPriceCurrencyType);
            EnchantPriceValue.text = string.Empty;
        }
    }



    public void OnClickEnchant()
    {
        // Sends only the stored slot; the row itself checks neither cost nor ownership.
        MessagingSystem.Instance.TriggerMessage(new TrySkinEnchantMessage(SlotIndex));
    }

    private void EnableEnchantEffect(bool bEnable)
    {
        // The object and the Animator are toggled together.
        EnchantEffectAnim.gameObject.SetActive(bEnable);
        EnchantEffectAnim.enabled = bEnable;
    }

    public override void OnLevelUp()
    {
        // The effect is turned off first, then turned on again from a coroutine after waiting for
        // the end of the frame, so an effect already showing restarts from its beginning.
        EnableEnchantEffect(false);
        StartCoroutine(PlayEnchantEffect());
    }

    private IEnumerator PlayEnchantEffect()
    {
        yield return new WaitForEndOfFrame();
        EnableEnchantEffect(true);
        EnchantEffectAnim.Play("UIFX_SkiinStateEnchant");

    }
}
