/*
 * Package tab of the cash shop. It supplies the base panel with normal-package products sorted
 * with buyable ones first, then by ascending product id, and it owns the reward popup. While
 * enabled it listens for ShowNormalPackageRewardPopupMessage, sent when a package entry is
 * touched, to open the popup for that product. It also listens for ShopBuyProductCompleted to
 * refresh the list. Enabling and disabling both leave the popup closed.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class ShopPackagePanel : ShopCashPanel  
{
    [SerializeField]
    private NormalPackageRewardPopup RewardPopup;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (RewardPopup)
        {
            RewardPopup.gameObject.SetActive(false);
        }

        MessagingSystem.Instance.AttachListener(typeof(ShopBuyProductCompleted), new MessageHandlerDelegate(HandleShopBuyProductCompleted));
        MessagingSystem.Instance.AttachListener(typeof(ShowNormalPackageRewardPopupMessage), new MessageHandlerDelegate(HandleShowNormalPackageRewardPopupMessage));
    }

    void OnDisable()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ShopBuyProductCompleted), new MessageHandlerDelegate(HandleShopBuyProductCompleted));
            MessagingSystem.Instance.DetachListener(typeof(ShowNormalPackageRewardPopupMessage), new MessageHandlerDelegate(HandleShowNormalPackageRewardPopupMessage));
        }

        if (RewardPopup && RewardPopup.gameObject.activeSelf)
        {
            RewardPopup.Hide();
        }
    }

    bool HandleShopBuyProductCompleted(BaseMessage msg)
    {
        ShopBuyProductCompleted buyMsg = msg as ShopBuyProductCompleted;
        if (buyMsg != null)
        {
            Refresh();
        }

        return true;
    }

    bool HandleShowNormalPackageRewardPopupMessage(BaseMessage msg)
    {
        ShowNormalPackageRewardPopupMessage showMsg = msg as ShowNormalPackageRewardPopupMessage;
        if (showMsg != null)
        {
            if (RewardPopup)
            {
                RewardPopup.Show(showMsg.ProductId);
            }

            return true;
        }

        // Returning false for any other message type reports it as unhandled.
        return false;
    }

    protected override IEnumerable<IAPInformationTable> GetSortedList()
    {
        // The OrderBy on ProductId is followed by the Sort below, which already breaks ties by
        // ProductId.
        var list = A.IAPInformationRepository.Instance.GetList(IAPInformationTable.IAPCategory.NormalPackage, false).OrderBy(item => item.ProductId).ToList();
        SortNormalPackageList(list);
        return list;
    }

    private void SortNormalPackageList(List<IAPInformationTable> list)
    {
        // Example: products 3 (not buyable), 1 and 2 (both buyable) end up as 1, 2, 3. Products 2
        // (not buyable) and 5 (buyable) end up as 5, 2.
        list.Sort((first, second) =>
        {
            // 기준1. 구매 할 수 있는 상품 먼저 나오도록 정렬
            var result = CompareCanBuy(first, second);
            if (result != 0)
                return result;
            
            // 기준2. ID 순서대로
            result = CompareProductId(first, second);
            return result;
        });
    }

    private int CompareCanBuy(IAPInformationTable first, IAPInformationTable second)
    {
        // Null entries sort before non-null ones here and in CompareProductId.
        if (first == null && second == null)
            return 0;

        if (first == null)
            return -1;

        if (second == null)
            return 1;

        // Buyability is re-read from ShopComponent on every comparison.
        var firstCanBuy = GamePlayer.Instance.ShopComponent.CanBuyNormalPackage(first);
        var secondCanBuy = GamePlayer.Instance.ShopComponent.CanBuyNormalPackage(second);

        // Returning 0 for equal buyability leaves the tie to CompareProductId.
        if (firstCanBuy == secondCanBuy)
            return 0;

        if (firstCanBuy == true && secondCanBuy == false)
            return -1;

        if (firstCanBuy == false && secondCanBuy == true)
            return 1;

        return 0;
    }

    private int CompareProductId(IAPInformationTable first, IAPInformationTable second)
    {
        if (first == null && second == null)
            return 0;

        if (first == null)
            return -1;

        if (second == null)
            return 1;
        
        return first.ProductId.CompareTo(second.ProductId);
    }
}
