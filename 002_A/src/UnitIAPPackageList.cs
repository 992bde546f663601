/*
 * One entry in the package list. On top of the base IAP entry it shows a second price label, a
 * coloured list of contents, and repeat-purchase limits with a completed marker. Touching a
 * buyable entry broadcasts ShowNormalPackageRewardPopupMessage, which ShopPackagePanel answers by
 * opening the reward popup. The purchase request itself is sent from that popup's confirm button.
 */
using System;
using System.Text;

using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class UnitIAPPackageList : UnitIAPBase
{
    //가격
    [SerializeField]
    private UILabel PriceText2;

    //내용물
    [SerializeField]
    private UILabel RewardsLabel;

    [SerializeField]
    private GameObject RepeatObject;

    //구매 횟수
    [SerializeField]
    private UILabel RepeatLabel;

    //완료
    [SerializeField]
    private GameObject RepeatCountCompleted;

    [SerializeField]
    private UILabel RepeatCountCompletedLabel;

    [SerializeField]
    private GameObject ButtonSpr;

    [SerializeField]
    private UISprite ShopSpr_Title;
    
    public override void Init(IAPInformationTable table)
    {
        base.Init(table);		
        NGUIService.SetUISprite("ShopUI", "Shop_GoodsMainFrame_TitleBG", ShopSpr_Title, false);
        SetGoodsPriceLable2(table);
        SetRewardsLabel(table);
        SetRepeatInfo(table);
    }
    
    private void SetGoodsPriceLable2(IAPInformationTable table)
    {
        SetGoodsPriceLable(PriceText2, table);
    }
    
    private void SetRewardsLabel(IAPInformationTable table)
    {
        // A zero product id or a missing reward table leaves the label empty.
        if (table == null || table.ProductId == 0)
        {
            RewardsLabel.text = string.Empty;
            return;
        }

		IAPRewardTable rewardInfo = System.Linq.Enumerable.FirstOrDefault(A.IAPRewardRepository.Instance.Rewards, reward => reward.ProductId == table.ProductId);

        if (rewardInfo == null)
        {
            RewardsLabel.text = string.Empty;
            return;
        }
        
        // Builds NGUI colour-tagged text: the first reward uses the opening colour, then [-] ends
        // it and a second colour applies to the rest. Each reward goes on its own line, with no
        // trailing newline. Example: rewards A 1000 and B 5 give the opening tag, A x 1,000, [-],
        // the second tag, a newline, then B x 5.
        StringBuilder builder = new StringBuilder("[25ED42]");
        
        for (int i = 0; i < rewardInfo.RewardList.Count; i++)
        {
            var commonObjInfo = GamePlayer.Instance.GetCommonObjectTable(rewardInfo.RewardList[i].Kind, rewardInfo.RewardList[i].ObjectId);
            builder.AppendFormat("{0} x {1}", commonObjInfo.Name, rewardInfo.RewardList[i].Amount.ToString("N0"));

            if (i == 0)
            {
                builder.Append("[-][FFF393]");
            }

            if (i != rewardInfo.RewardList.Count - 1)
                builder.Append("\n");
        }

        RewardsLabel.text = builder.ToString();        
    }

    private void SetRepeatInfo(IAPInformationTable table)
    {
        if (table == null)
            return;
        
        RepeatObject.SetActive(table.RepeatType != IAPInformationTable.IAPRepeatType.None);

        int RepeatTextID = 0;
        switch (table.RepeatType)
        {
            case IAPInformationTable.IAPRepeatType.Account: RepeatTextID = 22124; break;
            case IAPInformationTable.IAPRepeatType.Day: RepeatTextID = 22125; break;
            case IAPInformationTable.IAPRepeatType.Week: RepeatTextID = 22126; break;
            case IAPInformationTable.IAPRepeatType.Month: RepeatTextID = 22127; break;
        }
		RepeatLabel.text = String.Format(GameData.UITextRepository.Instance.GetText(RepeatTextID), table.RepeatCount);

        // Uses the inherited ProductId rather than table.ProductId. With RepeatCount 3 and 3 group
        // purchases, the completed marker shows.
        RepeatCountCompleted.SetActive((table.RepeatType != IAPInformationTable.IAPRepeatType.None)
            && table.RepeatCount <= GamePlayer.Instance.ShopComponent.GetGroupPurchasedCountByProductID(ProductId));

        RepeatCountCompletedLabel.text = GameData.UITextRepository.Instance.GetText(22128);

        // The buy button stays for packages with no repeat limit and otherwise follows
        // CanBuyNormalPackage.
        ButtonSpr.SetActive(table.RepeatType == IAPInformationTable.IAPRepeatType.None || GamePlayer.Instance.ShopComponent.CanBuyNormalPackage(table));
    }

    public override void OnTouch()
    {
        // Touches on non-buyable packages are ignored.
        if (GamePlayer.Instance.ShopComponent.CanBuyNormalPackage(ProductId))
        {
            MessagingSystem.Instance.TriggerMessage(new ShowNormalPackageRewardPopupMessage(ProductId));
        }
    }
}
