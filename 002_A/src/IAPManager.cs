/*
 * Tracks a single in-app purchase at a time. PurchaseProduct records the product id and sets
 * InProcess before handing the market id to NPAManager. The success and failure callbacks show a
 * popup, hide the network loading indicator and clear InProcess. On success the stored id picks
 * the message shown.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;   

public class IAPManager : SingletonAsComponent<IAPManager>
{
    public static IAPManager Instance { get { return SingletonAsComponent<IAPManager>._Instance; } }

    public bool InProcess;
    public int  CurrentProductId;

    void Awake()
    {
        InProcess = false;
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool InitProductInfo()
    {
        return false;
    }

	public void PurchaseProduct(int productId)
	{
		CurrentProductId = productId;

		InProcess = true;

		NPAManager.Instance.PurchaseProduct(GetMarketId(productId));
	}

	/// <summary>
	/// Returns an empty string when the product id is not in the table.
	/// </summary>
	public string GetMarketId(int productId)
	{
		var tableIAPInfo = A.IAPInformationRepository.Instance.Find(productId);

		if (tableIAPInfo != null)
		{
			return tableIAPInfo.AOS_MarketId;
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Scans a copy of the product list for the first match and returns -1 when nothing matches.
	/// </summary>
	public int GetProductIdByMarketId(string _marketId)
	{
        System.Collections.Generic.IList<IAPInformationTable> tableIAPInformation = new System.Collections.Generic.List<IAPInformationTable>(A.IAPInformationRepository.Instance.Products);

        foreach (IAPInformationTable iter in tableIAPInformation)
        {
            if (_marketId.Equals(iter.AOS_MarketId))
                return iter.ProductId;
        }

        return -1;
	}

    /// <summary>
    /// Two groups of codes get fixed popups, and any other code goes to
    /// NPAManager.ShowToyErrorMessage. CurrentProductId is left unchanged here.
    /// </summary>
    public void OnPurchaseFailed (int errorCode, string title, string errorMessage)
	{
		if (errorCode == 100200)
		{
			SceneManager.Instance.ShowConfirmPopup("구매 취소", "구매를 취소하셨습니다.");	
		}
		else if (errorCode == 100201 || errorCode == 24001)
		{
			SceneManager.Instance.ShowConfirmPopup("안내", "구매가 진행중인 상품입니다.\n\n'옵션>고객센터>구매 복원'을 눌러서\n구매 복원을 진행해 주세요.");
		}
		else
		{
	        NPAManager.Instance.ShowToyErrorMessage("안내", errorCode);
		}
		
        SceneManager.Instance.ShowNetLoading(false, false);

        InProcess = false;
    }

    public void OnPurchaseSuccessful(string marketId, string currencyCude, double price)
    {
		Debug.Log("IAP OnPurchaseSuccessful = " + marketId + ", " + currencyCude + ", " + price);

		TapjoyManager.TrackIAPPurchase(marketId, currencyCude, price);
		
		OnPurchaseSuccessful();
    }

    /// <summary>
    /// Uses CurrentProductId set by PurchaseProduct, so it must run before the id is reset. Package
    /// purchases also send GrowthPackagePurchasedMessage, and ids missing from the table get a
    /// generic message.
    /// </summary>
    public void OnPurchaseSuccessful()
    {
		var tableIAPInfo = A.IAPInformationRepository.Instance.Find(CurrentProductId);

		if (tableIAPInfo != null)
		{
			switch (tableIAPInfo.TabCategory)
			{
			case IAPInformationTable.IAPCategory.Cash:
				SceneManager.Instance.ShowConfirmPopup("구매 성공", "블루스톤 구매를 성공하셨습니다.");
				break;
			case IAPInformationTable.IAPCategory.Package:
					MessagingSystem.Instance.TriggerMessage(new GrowthPackagePurchasedMessage());
				SceneManager.Instance.ShowConfirmPopup("구매 성공", "'유리아의 선물' 구매가 완료되었습니다.");
				break;
			case IAPInformationTable.IAPCategory.Month:

				SceneManager.Instance.ShowConfirmPopup("구매 성공", "패키지 구매가 완료되었습니다.");
				break;
			case IAPInformationTable.IAPCategory.NormalPackage:
				SceneManager.Instance.ShowConfirmPopup("구매 성공", "상품 구매가 완료되었습니다.\n우편함을 확인해 보세요.");
				break;
			default:
				SceneManager.Instance.ShowConfirmPopup("구매 성공", "상품 구매가 완료되었습니다.\n우편함을 확인해 보세요.");
				break;
			}
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup("구매 성공", "상품의 구매가 완료되었습니다.");
		}

        SceneManager.Instance.ShowNetLoading(false, false);

        CurrentProductId = 0;

        InProcess = false;
    }

}
