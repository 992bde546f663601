using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// 데일리 블루스톤 상점 팝업
/// </summary>
public class DailyBlueStoneShopPopup : PanelBase
{
	/// <summary>
	/// 본 게임에서 기간제 상품은 따로 없다. 데일리 블루스톤 상품도 IDN_DB 테이블에 IsPeriodic이 없으면 리셋이 없는 상시 판매 상품일 뿐이다.
	/// 하나 문제가 있다면, 기간제 상품이 아님으로 인해 구매 후 enable 처리가 되고, 지나간 날짜에 클라이언트가 서버에 계정 상품을 요청해도 응답으로 넘어오지 않는 문제가 있다.
	/// 해당 팝업의 출력 조건으로, 상품별 최종 구매 시간을 확인하는 데 응답으로 넘어온 계정 상품 리스트의 종료 시간이 이전 날짜일 경우 응답이 넘어오지 않은 행위를
	/// 데일리 블루스톤 상품이 구매한 것으로 식별하는 오류가 발생한다.  
	/// 이를 방지하기 위해 클라이언트에서 이를 처리할때 날짜만 저장하도록 추가 데이터 처리를 한다.
	/// </summary>
	public const string OpenPopupCheckKey = "DoNotShowDailyBluestonePurchasePopupToday";

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Any purchase result closes the popup through HideCommon, without posting the next-popup
		// message.
		MessagingSystem.Instance.AttachListener(typeof(DailyBluestonePurchaseResultMessage), HandleDailyBluestonePurchaseResultMessage);
	}

	void OnDestroy()
	{
		if (MessagingSystem.IsAlive)
		{
			// Detaches all listeners of this message type, not only this popup's.
			MessagingSystem.Instance.DetachAllListener(typeof(DailyBluestonePurchaseResultMessage));
		}
	}

	/// <summary>
	/// 데일리 블루스톤 상점 메시지 핸들러
	/// </summary>
	/// <param name="msg"></param>
	/// <returns></returns>
	private bool HandleDailyBluestonePurchaseResultMessage(BaseMessage msg)
	{
		HideCommon();
		return true;
	}

	public void OnClickPurchase()
	{
		// The product id is a fixed store id for the daily pack.
		IAPManager.Instance.PurchaseProduct(10023);
	}

	public override void Hide()
	{
		this.HideCommon();

		SceneMainPopupMessage msg = new SceneMainPopupMessage();
		MessagingSystem.Instance.TriggerMessage(msg);
	}

	private void HideCommon()
	{
		// Stores today's server date string, so the popup stays closed until the date changes.
		string str = GamePlayer.Instance.serverTime.ToShortDateString();
		GamePlayer.Instance.SetClientStringData(OpenPopupCheckKey, str, true);

		if (TutorialManager.Instance.IsMainPopupFlagEnabled(TutorialManager.MainPopupFlag.DailyBluestoneShop))
		{
			TutorialManager.Instance.SetMainPopupFlag(TutorialManager.MainPopupFlag.DailyBluestoneShop, false);
		}

		base.Hide();
	}

	public static bool CheckDailyBluestonePurchasePopupCanBeOpened()
	{
		string str = GamePlayer.Instance.serverTime.ToShortDateString();
		string str2 = GamePlayer.Instance.GetClientStringData(OpenPopupCheckKey);
		// Compares against the saved date string in the same ToShortDateString format.
		bool conditionSelect = str2 != str;
		int configDailyBluestoneBuySuggestMaxRank = GameConstantSQLiteRepository.Instance.GetInt("DailyBluestoneBuySuggestMaxRank", 0);
		// A config value of 0 turns off the rank limit; otherwise only ranks at or below the value
		// qualify.
		bool conditionMaxRank = configDailyBluestoneBuySuggestMaxRank == 0 || GamePlayer.Instance.PlayerRank <= configDailyBluestoneBuySuggestMaxRank;

		return conditionSelect && conditionMaxRank;
	}

	public static bool CheckDailyBluestonePurchased()
	{
		List<int> valueList = new List<int>();
		valueList.AddRange(GamePlayer.Instance.ShopComponent.GetPurchasedProductIdList());

		foreach (int productId in valueList)
		{
			IAPInformationTable csv = A.IAPInformationRepository.Instance.Find(productId);

			// Group 100 marks daily pack products. Only an entry in that group whose end time has
			// not passed counts as purchased.
			if (csv != null && csv.GroupId == 100)
			{
				DateTime endDateTime = GamePlayer.Instance.ShopComponent.GetEndDayOfProduct(productId);
				if (productId != 0 && endDateTime < GamePlayer.Instance.serverTime)
				{
					continue;
				}

				return true;
			}
		}
		return false;
	}

	public void OnClickRefundPolicy()
	{
		GameDataUtility.ShowRefundPolicyWebView();
	}

}
