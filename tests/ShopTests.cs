using Xunit;

// The shop's jobs (shop and gacha, purchases, postbox, missions, attendance, events, coupon) run as a user runs them: the
// player with piped commands, logged in with account_shop.json (account_named.json's account with its tutorials done).
[Collection("player")]
public class ShopTests
{
	private static readonly string[] Login = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40" };
	// today's attendance reward, taken from the popup that the lobby opens, and the first-login mail that follows it
	private static readonly string[] Attend = { "tap DailyAttendancePanel/InsideFrameEventHandler", "wait 2", "tap DailyAttendancePanel/ButtonClose", "wait 2" };

	private static string Run(string[] before, params string[] commands)
	{
		return LoginTests.Run("account_shop.json", Concat(Login, before, commands));
	}

	private static string[] Concat(params string[][] parts)
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, p => p));
	}

	[Fact]
	public void TheLobbyOpensTheDailyAttendanceAndItsTapTakesTodaysReward()
	{
		string output = Run(new string[0], "screen", "tap DailyAttendancePanel/InsideFrameEventHandler", "wait 2", "screen");

		// days 1 and 2 are taken: day 3 gives 2000 gold
		string popup = LoginTests.Screen(output, 1);
		Assert.Contains("DailyAttendancePanel/grid/dailyAttendanceUnit(Clone)/ReceiveDay: label \"7\"", popup);
		Assert.Contains("gold: label \"120,000\"", popup);
		Assert.Contains("gold: label \"122,000\"", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void TheFirstLoginMailAndThePostboxTabsGiveTheirMails()
	{
		string output = Run(Attend, "screen", "tap Panel_Mail/Button_Receive", "wait 2", "screen",
			"tap Button_Postbox", "wait 1", "tap Tab_Energy", "wait 2", "screen", "tap ReceiveAll", "wait 2",
			"tap Tab_Social", "wait 2", "tap ReceiveAll", "wait 2", "screen");

		// the welcome mail (100 bluestones) opens after the attendance; receiving it adds them
		Assert.Contains("Panel_Mail/MailComment: label \"Thanks for playing!\"", LoginTests.Screen(output, 1));
		Assert.Contains("cash: label \"2,600\"", LoginTests.Screen(output, 2));
		// two energy mails of 10 each, then two social mails of 5 each, all received at once
		string energy = LoginTests.Screen(output, 3);
		Assert.Contains("MailListGrid/MailUnit_2_3/SenderName: label \"Alice\"", energy);
		Assert.Contains("MailListGrid/MailUnit_2_4/SenderName: label \"Bob\"", energy);
		string received = LoginTests.Screen(output, 4);
		Assert.Contains("energy: label \"80/70\"", received);
		Assert.Contains("socialPoint: label \"20/900\"", received);
		Assert.DoesNotContain("MailUnit_3_", received);
	}

	[Fact]
	public void TheMissionButtonOpensTheMissionsAndTheirRewardsAreTaken()
	{
		string output = Run(Attend, "tap CloseMail", "tap BtnMission", "wait 2", "screen", "tap Unit_Mission_1/buttonReward", "wait 3", "screen",
			"tap Unit_Mission_4/buttonReward", "wait 3", "screen");

		// the daily tab: mission 1 is complete (its reward button shows), mission 2 is not
		string daily = LoginTests.Screen(output, 1);
		Assert.Contains("DailyPanel/grid/Unit_Mission_1/buttonReward: button", daily);
		Assert.Contains("DailyPanel/grid/Unit_Mission_2/progressText: label \"0 / 5\"", daily);
		Assert.DoesNotContain("Unit_Mission_2/buttonReward", daily);
		// mission 1 gives 1000 gold; the weekly tab, which holds the next complete mission, opens: it gives 30 energy
		string weekly = LoginTests.Screen(output, 2);
		Assert.Contains("gold: label \"123,000\"", weekly);
		Assert.Contains("Tab_Weekly: toggle True", weekly);
		Assert.Contains("energy: label \"90/70\"", LoginTests.Screen(output, 3));
	}

	[Fact]
	public void TheTopBarBuysTheRanksEnergyForBluestones()
	{
		string output = Run(Attend, "tap CloseMail", "tap BtnAddEnergy", "wait 1", "screen", "tap ShopBuyPopupCash/PurchaseButton", "wait 2", "screen");

		// ShopCSV's energy row costs 50 bluestones and fills the rank's energy (AccountRankCSV: 70 at rank 5)
		string popup = LoginTests.Screen(output, 1);
		Assert.Contains("ShopBuyPopupCash/ContentName: label \"70 Energy\"", popup);
		Assert.Contains("ShopBuyPopupCash/PriceValue: label \"50\"", popup);
		string bought = LoginTests.Screen(output, 2);
		Assert.Contains("energy: label \"130/70\"", bought);
		Assert.Contains("cash: label \"2,450\"", bought);
	}

	[Fact]
	public void TheRestoreFindsNoPaymentAndTheShopsCashTabsPurchaseEndsUnpaid()
	{
		string output = Run(Attend, "tap CloseMail", "tap Button_Option", "wait 1", "tap Button_IAPRestore", "wait 2", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap BtnAddCash", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 5", "screen", "tap IAP_10002", "wait 2", "screen");

		// the option's restore button: the billing stand-in holds no unfinished payment
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"처리할 결제 복구 작업이 없습니다.\"", LoginTests.Screen(output, 1));
		string shop = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneShop", shop);
		Assert.Contains("CashPanel/Grid/IAP_10002/GoodsName: label \"550 Bluestones\"", shop);
		Assert.Contains("CashPanel/Grid/IAP_10002/GoodsPrice: label \"$4.99\"", shop);
		// the billing stand-in answers that nothing was paid: IAPManager's cancel popup, and no bluestones
		string unpaid = LoginTests.Screen(output, 3);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"구매를 취소하셨습니다.\"", unpaid);
		Assert.Contains("cash: label \"2,500\"", unpaid);
	}

	[Fact]
	public void TheShopsGachaDrawsAHeroForBluestonesAndItsHeroTabRecruitsOne()
	{
		string output = Run(Attend, "tap CloseMail", "tap BtnAddCash", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 5",
			"tap Tab_Gacha", "wait 1", "tap Kind_cash", "wait 1", "tap SelectPopup/RatioButton", "wait 1", "tap List_2", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap List_1", "wait 1", "tap ShopBuyPopupCash/PurchaseButton", "wait 3", "tap GachaUIRoot/Box", "wait 3", "screen",
			"tap GachaUIRoot/Btn_GoShop", "wait 2", "screen", "tap Tab_Hero", "wait 1", "tap Hero_False_0_11", "wait 1", "tap ShopBuyPopup/PurchaseButton", "wait 3", "screen");

		// GachaRatioCSV's grades in percents; the eleven-hero draw costs 3000 bluestones, more than the account's 2500
		string kind = LoginTests.Screen(output, 1);
		Assert.Contains("RatioPopup/Grid/UnitGachaRatio(Clone)/GachaRatio_Single: label \"90.0 %\"", kind);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You do not have enough bluestones.\"", kind);
		// the one-hero draw: its hero shows once the box is dragged open; it cost 300 bluestones and counts one mileage
		Assert.Matches("GachaUIRoot/Icons/Icon1/.*/item_1_10[01][0-9]_1/Count: label \"x1\"", LoginTests.Screen(output, 2));
		string back = LoginTests.Screen(output, 3);
		Assert.Contains("GachaPanel/MileagePoint: label \"1\"", back);
		Assert.Contains("cash: label \"2,200\"", back);
		// Tor (ShopCSV 11) costs 800 more
		Assert.Contains("cash: label \"1,400\"", LoginTests.Screen(output, 4));
	}

	[Fact]
	public void TheOptionsCouponTakesEachCodeOfTheServerSettingsOnce()
	{
		string[] coupon = { "tap MsgPopupPanel/Button_Confirm", "tap Button_Coupon", "wait 1", "type CouponInput welcome", "tap OkBtn", "wait 2", "screen" };
		string output = Run(Attend, Concat(new[] { "tap CloseMail", "tap Button_Option", "wait 1", "tap Button_Coupon", "wait 1", "tap OkBtn", "wait 2", "screen" }, coupon, coupon));

		// an empty code is no coupon; WELCOME (stubs/GameServer/settings.json) gives 200 bluestones, once
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"The item you asked for does not exist.\"", LoginTests.Screen(output, 1));
		string taken = LoginTests.Screen(output, 2);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You received \"Welcome bluestones\".\"", taken);
		Assert.Contains("cash: label \"2,700\"", taken);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"This reward was already received.\"", LoginTests.Screen(output, 3));
	}
}
