using Xunit;

// The shop's jobs (shop and gacha, purchases, postbox, missions, attendance, events, coupon) run as a user runs them: the
// player with piped commands, logged in with account_shop.json (account_named.json's account with its tutorials done).
[Collection("player")]
public class ShopTests
{
	// today's attendance reward, taken from the popup that the lobby opens, and the first-login mail that follows it
	private static readonly string[] Attend = { "tap DailyAttendancePanel/InsideFrameEventHandler", "wait 2", "tap DailyAttendancePanel/ButtonClose", "wait 2" };

	private static string Run(string[] before, params string[] commands)
	{
		return LoginTests.Run("account_shop.json", Concat(LoginTests.ToLobby, before, commands));
	}

	private static void Shows(string screen, params string[] lines)
	{
		foreach (string line in lines)
		{
			Assert.Contains(line, screen);
		}
	}

	private static string[] Concat(params string[][] parts)
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, p => p));
	}

	[Fact]
	public void TheLobbyOpensTheDailyAttendanceAndItsTapTakesTodaysRewardOnce()
	{
		string output = Run(new string[0], "screen", "tap DailyAttendancePanel/InsideFrameEventHandler", "wait 2", "screen",
			"tap DailyAttendancePanel/ButtonClose", "wait 2", "tap Button_DailyAttendance", "wait 1", "tap DailyAttendancePanel/InsideFrameEventHandler", "wait 2", "screen");

		// days 1 and 2 are taken: day 3 gives 2000 gold
		string popup = LoginTests.Screen(output, 1);
		Assert.Contains("DailyAttendancePanel/grid/dailyAttendanceUnit(Clone)/ReceiveDay: label \"7\"", popup);
		Assert.Contains("gold: label \"120,000\"", popup);
		Assert.Contains("gold: label \"122,000\"", LoginTests.Screen(output, 2));
		// the lobby's attendance button opens it again: today's reward is taken (the special attendance's 500 gold came since)
		Shows(LoginTests.Screen(output, 3), "DailyAttendancePanel/grid/dailyAttendanceUnit(Clone)/ReceiveDay: label \"3\"", "gold: label \"122,500\"");
	}

	[Fact]
	public void TheFirstLoginMailAndThePostboxTabsGiveTheirMailsAndASelectTicketItsPick()
	{
		string output = Run(Attend, "screen", "tap Panel_Mail/Button_Receive", "wait 2", "screen",
			"tap Button_Postbox", "wait 1", "tap Tab_Energy", "wait 2", "screen", "tap ReceiveAll", "wait 2",
			"tap Tab_Social", "wait 2", "tap ReceiveAll", "wait 2", "screen", "tap Tab_Gacha", "wait 2",
			"tap MailUnit_4_9/Button_ReceiveReward", "wait 2", "screen", "tap Postbox_UI_Open/Box", "tap Postbox_UI_Open/ButtonClose", "wait 1", "screen",
			"tap MailUnit_4_7/Button_ReceiveReward", "wait 1", "tap Panel_ItemSelectTicket/ButtonConfirm", "wait 1", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap item_5_100_5", "wait 1", "screen", "tap Panel_ItemSelectTicket/ButtonConfirm", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 3", "screen");

		// the welcome mail (100 bluestones) opens after the attendance; receiving it adds them
		Assert.Contains("Panel_Mail/MailComment: label \"Thanks for playing!\"", LoginTests.Screen(output, 1));
		Assert.Contains("cash: label \"2,600\"", LoginTests.Screen(output, 2));
		// two energy mails of 10 each, then two social mails of 5 each, all received at once
		string energy = LoginTests.Screen(output, 3);
		Assert.Contains("MailListGrid/MailUnit_2_3/SenderName: label \"Alice\"", energy);
		Assert.Contains("MailListGrid/MailUnit_2_4/SenderName: label \"Bob\"", energy);
		Assert.Contains("MailListGrid/MailUnit_2_4/Time: label \"Time left: unlimited\"", energy);
		string received = LoginTests.Screen(output, 4);
		Assert.Contains("energy: label \"80/70\"", received);
		Assert.Contains("socialPoint: label \"20/900\"", received);
		Assert.DoesNotContain("MailUnit_3_", received);
		// the gacha tab's prize box mail opens its box (the 5 potions it gives); the box closes
		Assert.Contains("Postbox_UI_Open/Result/Gacha_5_100_5/ItemName: label \"Hero XP potion\"", LoginTests.Screen(output, 5));
		Assert.DoesNotContain("Postbox_UI_Open", LoginTests.Screen(output, 6));
		Assert.DoesNotContain("MailUnit_4_9", LoginTests.Screen(output, 6));
		// the select ticket: no pick yet says so; the potion's info counts the 10 held and the box's 5 (the reply's InventoryUpdate); the pick receives the mail
		Shows(LoginTests.Screen(output, 7), "Panel_ItemSelectTicket/Grid/item_5_500_1/ItemName: label \"Large hero XP potion\"",
			"MsgPopupPanel/PopupMessage: label \"Pick one first.\"");
		Assert.Contains("ItemInfoBasePrefab(Clone)/ItemPossessCount: label \"Owned: 15\"", LoginTests.Screen(output, 8));
		Assert.DoesNotContain("MailUnit_4_7", LoginTests.Screen(output, 9));
	}

	[Fact]
	public void ARaidInviteMailAsksAndMovesToTheRaidScene()
	{
		string output = Run(Attend, "tap CloseMail", "tap Button_Postbox", "wait 1", "tap Tab_Present", "wait 2", "tap MailUnit_1_8/Button_OpenMail", "wait 1",
			"tap Panel_Mail/Button_Receive", "wait 1", "screen", "tap MsgPopupPanel/Button_Ok", "wait 5", "scene");

		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Join the raid you were invited to?\"", LoginTests.Screen(output, 1));
		Assert.StartsWith("SceneRaid", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void TheMissionButtonOpensTheMissionsAndTheirRewardsAreTaken()
	{
		string output = Run(Attend, "tap CloseMail", "tap BottomMenu/Button_Mission", "wait 2", "screen", "tap Unit_Mission_1/buttonReward", "wait 3", "screen",
			"tap Unit_Mission_4/buttonReward", "wait 3", "screen", "tap MissionPanel/ButtonClose", "tap BtnMission", "wait 2", "screen",
			"tap Unit_Mission_6/buttonReward", "wait 3", "screen");

		// the daily tab: mission 1 is complete (its reward button shows), mission 2 is not
		string daily = LoginTests.Screen(output, 1);
		Assert.Contains("DailyPanel/grid/Unit_Mission_1/buttonReward: button", daily);
		Assert.Contains("DailyPanel/grid/Unit_Mission_2/progressText: label \"0 / 5\"", daily);
		Assert.DoesNotContain("Unit_Mission_2/buttonReward", daily);
		// mission 1 gives 1000 gold (beside the attendances' 2000 and 500); the weekly tab, which holds the next complete mission,
		// opens: it gives 30 energy
		string weekly = LoginTests.Screen(output, 2);
		Assert.Contains("gold: label \"123,500\"", weekly);
		Assert.Contains("Tab_Weekly: toggle True", weekly);
		Assert.Contains("energy: label \"90/70\"", LoginTests.Screen(output, 3));
		// the top bar's mission button opens it again on the achievement tab, whose complete mission (four heroes owned) gives 2000 gold
		Shows(LoginTests.Screen(output, 4), "Tab_Achievement: toggle True", "AchievementPanel/grid/Unit_Mission_6/progressText: label \"4 / 4\"");
		Assert.Contains("gold: label \"125,500\"", LoginTests.Screen(output, 5));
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
	public void TheRestoreFindsNoPaymentAndTheShopsCashTabsPurchasesEndUnpaid()
	{
		string output = Run(Attend, "tap CloseMail", "tap Button_Option", "wait 1", "tap Button_IAPRestore", "wait 2", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap BtnAddCash", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 5", "screen", "tap Panel_DailyBluestoneShopPopup/ButtonRefundPolicy",
			"tap Panel_DailyBluestoneShopPopup/PurchaseButton", "wait 2", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap Panel_DailyBluestoneShopPopup/ButtonClose", "tap IAP_10002", "wait 2", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap CashPanel/CheckWarningDetailText", "tap Tab_Package", "wait 1", "screen", "tap PackagePanel/CheckWarningDetailText",
			"tap IAP_10031", "wait 1", "screen",
			"tap RewardPopup/ButtonClose", "wait 1", "screen", "tap IAP_10031", "wait 1", "tap ButtonConfirm", "wait 2", "screen");

		// the option's restore button: the billing stand-in holds no unfinished payment
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"처리할 결제 복구 작업이 없습니다.\"", LoginTests.Screen(output, 1));
		// the cash tab opens with the daily bluestone package's popup (not bought yet)
		string shop = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneShop", shop);
		Shows(shop, "CashPanel/Grid/IAP_10002/GoodsName: label \"550 Bluestones\"", "CashPanel/Grid/IAP_10002/GoodsPrice: label \"$4.99\"",
			"Panel_DailyBluestoneShopPopup/PurchaseButton: button");
		// the popup's refund policy link, and then the cash and the package tabs' purchase notes, open the refund policy web view
		foreach (int i in new[] { 2, 4, 5 })
		{
			Assert.Contains("NPA ShowWeb Refund policy: ", LoginTests.Screen(output, i));
		}
		// a row's bonus (UnitIAPList)
		Assert.Contains("CashPanel/Grid/IAP_10002/BonusObject/BonusAmountLabel: label \"+ 50 Bluestones\"", shop);
		// the billing stand-in answers that nothing was paid: IAPManager's cancel popup, and no bluestones
		for (int i = 3; i <= 4; i++)
		{
			Shows(LoginTests.Screen(output, i), "MsgPopupPanel/PopupMessage: label \"구매를 취소하셨습니다.\"", "cash: label \"2,500\"");
		}
		// the package tab's row shows its contents (IAPRewardRepository), and neither a limit nor a sold-out state
		string package = LoginTests.Screen(output, 5);
		Shows(package, "PackagePanel/Grid/IAP_10031/GoodsName: label \"Starter pack\"", "PackagePanel/Grid/IAP_10031/RewardsLabel: label \"[25ED42]Gold x 50,000[-][FFF393]\"");
		Assert.DoesNotContain("Sold out", package);
		Assert.DoesNotContain("<UITextCSV", package);
		// its tap opens the reward popup, each reward by name, and buys nothing yet
		string popup = LoginTests.Screen(output, 6);
		Shows(popup, "PackagePanel/RewardPopup/Grid/item_2_1_50000/RewardName: label \"Gold\"", "PackagePanel/RewardPopup/ButtonConfirm: button");
		Assert.DoesNotContain("PopupMessage", popup);
		// its close hides it; its confirm ends unpaid, the account unchanged
		Assert.DoesNotContain("PackagePanel/RewardPopup/", LoginTests.Screen(output, 7));
		Shows(LoginTests.Screen(output, 8), "MsgPopupPanel/PopupMessage: label \"구매를 취소하셨습니다.\"", "cash: label \"2,500\"", "gold: label \"122,500\"");
		Assert.DoesNotContain("PackagePanel/RewardPopup/", LoginTests.Screen(output, 8));
	}

	[Fact]
	public void TheShopsHeroTabRecruitsAHeroItsGachaDrawsOneAndItsMagicStoneTabSells()
	{
		string output = Run(Attend, "tap CloseMail", "tap BtnAddCash", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 5",
			"tap Tab_Hero", "wait 1", "tap Hero_False_0_11", "wait 1", "tap ShopBuyPopup/PurchaseButton", "wait 3", "screen",
			"tap GetCutsceneRoot(Clone)/ButtonClose", "wait 1", "screen", "tap GetItemCutscene/TouchArea",
			"tap Tab_Gacha", "wait 1", "tap Kind_cash", "wait 1", "tap SelectPopup/RatioButton", "wait 1", "tap List_2", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap List_1", "wait 1", "tap ShopBuyPopupCash/PurchaseButton", "wait 5", "tap GachaUIRoot/Box", "wait 5",
			"tap GachaUIRoot/Box", "wait 3", "screen",
			"tap GachaUIRoot/Btn_GoShop", "wait 2", "screen",
			"tap Kind_social", "wait 1", "tap List_3", "wait 1", "tap ShopBuyPopup/PurchaseButton", "wait 5", "tap GachaUIRoot/Box", "wait 5",
			"tap GachaUIRoot/Box", "wait 3", "screen", "tap GachaUIRoot/Btn_GoShop", "wait 2",
			"tap Tab_MagicStone", "wait 1", "tap Common_15", "wait 1", "tap ShopBuyPopup/PurchaseButton", "wait 2", "screen",
			"tap MileageInfo/ButtonClose", "tap Tab_Gacha", "wait 1", "tap TodayLegendary/ButtonClose", "tap Banner_TodayLegend(Clone)", "tap Banner_Mileage(Clone)", "wait 1", "screen");

		// Tor (ShopCSV 11) costs 800 of the account's 2500 bluestones; his cutscene, then (once it closes) the reward's
		Shows(LoginTests.Screen(output, 1), "cash: label \"1,700\"", "GetCutsceneRoot(Clone)/HeroName: label \"Tor\"");
		// Yuria (ShopCSV 8) needs 5 PvE stars: her condition shows unmet in red, so her row is named "restriction failed" (_1_) and
		// her buy button is off
		Assert.Contains("HeroPanel/Grid/Hero_True_1_8/RestrictionUI/Grid/Restriction1/RestrictionLabel: label \"[FFFFFF]PvE stars: [FF0000]0[FFFFFF]/5\"", LoginTests.Screen(output, 1));
		Assert.DoesNotContain("Hero_True_1_8/ButtonSpr", LoginTests.Screen(output, 1));
		Assert.Contains("GetItemCutscene/ItemGrid/GetItemCutsceneIconPrefab(Clone)/ItemIconPos/item_1_1005_1/Count: label \"1\"", LoginTests.Screen(output, 2));
		// the today's legends event (account_shop.json) has its banner and puts the draws on GachaRatioCSV's TodayLegend percents;
		// the eleven-hero draw costs 3000 bluestones, more than the account has
		Shows(LoginTests.Screen(output, 3), "GachaPanel/Banners/WrapContents/Banner_TodayLegend(Clone)/EventTime: label \"Event: ",
			"RatioPopup/Grid/UnitGachaRatio(Clone)/GachaRatio_Single: label \"80.0 %\"", "MsgPopupPanel/PopupMessage: label \"You do not have enough bluestones.\"");
		// the one-hero draw: its hero shows once the box is dragged open, with the mileage event's reward of mileage 1 (5000 gold);
		// it cost 300, and back in the shop the mileage panel shows its rewards
		string drawn = LoginTests.Screen(output, 4);
		Assert.Matches("GachaUIRoot/Icons/Icon1/.*/item_1_10[01][0-9]_1/Count: label \"x1\"", drawn);
		Assert.Contains("GachaUIRoot/Icons/Icon2/GachaCutsceneIconPrefab(Clone)/ItemIconPosition/item_2_1_5000/ItemName: label \"Gold\"", drawn);
		Shows(LoginTests.Screen(output, 5), "GachaPanel/MileagePoint: label \"1\"", "MileageInfo/MileagePointLabel: label \"Mileage: 1\"",
			"MileageInfo/ItemList/ItemGrid/MileageItemPref(Clone)/ItemIconPos/MileageItem_2_2_100/Count: label \"100\"", "cash: label \"1,400\"", "gold: label \"127,500\"");
		// the friend summon (GachaPriceCSV 3) draws a hero for the account's 10 hearts
		Assert.Matches("GachaUIRoot/Icons/Icon1/.*/item_1_10[01][0-9]_1/Count: label \"x1\"", LoginTests.Screen(output, 6));
		// the magic stone tab: 20000 gold for 100 of the account's 150 magic stones
		Shows(LoginTests.Screen(output, 7), "MagicStonePanel/MagicPointLabel: label \"50\"", "gold: label \"147,500\"", "socialPoint: label \"0/900\"");
		// the gacha tab's banners: today's legends opens its popup again, the mileage banner the mileage rewards
		Shows(LoginTests.Screen(output, 8), "UI Root/TodayLegendary/EndTime: label", "UI Root/MileageInfo/MileagePointLabel: label \"Mileage: 1\"");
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

	[Fact]
	public void TheGrowthPackageGivesItsFreeRewardAndLocksItsCashOnesUntilBought()
	{
		string output = Run(Attend, "tap CloseMail", "tap GrowPackagebutton", "wait 1", "screen", "tap Locked/Grid/PackageItemPrefab(Clone)/Button_Receive", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap NormalRewardItemsGrid/PackageItemPrefab(Clone)/Button_Receive", "wait 2", "screen",
			"tap TabButtonsGrid/TabButtonPrefab(Clone)#2", "wait 1", "screen", "tap Panel_GrowthPackage/ButtonRefundPolicy");

		// growth missions 501 (free) and 502 (the package's, not bought) are both complete
		string popup = LoginTests.Screen(output, 1);
		Assert.Contains("Panel_GrowthPackage/NormalRewardItemsGrid/PackageItemPrefab(Clone)/GetCondition: label \"Growth I: rank 3\"", popup);
		Assert.Contains("Panel_GrowthPackage/Locked/Grid/PackageItemPrefab(Clone)/GetCondition: label \"Growth I: rank 5\"", popup);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"This reward is not open yet.\"", LoginTests.Screen(output, 2));
		Assert.Contains("cash: label \"2,600\"", LoginTests.Screen(output, 3));
		// the second tab shows the second package; the refund policy link opens its web view
		Shows(LoginTests.Screen(output, 4), "Panel_GrowthPackage/CurrentCategory: label \"Growth Package II\"", "NPA ShowWeb Refund policy: ");
	}

	[Fact]
	public void TheLobbyShowsTheLoginsEventsAttendsTheSpecialAttendanceAndTheMarathonShopSellsForItsPoints()
	{
		string output = Run(Attend, "screen", "tap Panel_AttendEvent/ButtonClose", "wait 1", "tap AttendEventButton", "wait 2", "screen", "tap Panel_AttendEvent/ButtonClose",
			"wait 1", "tap CloseMail", "tap WebViewEventIconPref(Clone)/IconSprite", "tap MarathonEventIconPrefab(Clone)", "wait 1", "screen",
			"tap Panel_MarathonEventShop/Grid/ShopItemPrefab(Clone)", "wait 1", "tap ShopBuyPopup/PurchaseButton", "wait 2", "screen");

		// account_shop.json's events: a web view and a marathon icon; the special attendance opens after the daily one and its
		// first day gives 500 gold
		Shows(LoginTests.Screen(output, 1), "TopLeftButtonsGrid/WebViewEventIconPref(Clone)/EventLabel: label \"Notice board\"",
			"TopLeftButtonsGrid/MarathonEventIconPrefab(Clone)/EventLabel: label \"Marathon\"", "Panel_AttendEvent/Title: label \"Autumn attendance\"",
			"gold: label \"122,500\"");
		// the lobby's attend event button opens it again: today is attended, nothing more is given
		Shows(LoginTests.Screen(output, 2), "Panel_AttendEvent/Title: label \"Autumn attendance\"", "gold: label \"122,500\"");
		// the web view icon (no banner image: its sprite takes the tap) opens its page
		Assert.Contains("NPA ShowWeb Notice board: ", LoginTests.Screen(output, 2));
		// the marathon shop: 300 points; 5000 gold for 100 of them
		Assert.Contains("Panel_MarathonEventShop/CurrencyAmount: label \"300\"", LoginTests.Screen(output, 3));
		Shows(LoginTests.Screen(output, 4), "Panel_MarathonEventShop/CurrencyAmount: label \"200\"", "gold: label \"127,500\"");
	}

	[Fact]
	public void TheGuideQuestPopupOpensAfterTheLobbysPopupsAndGivesItsReward()
	{
		string output = Run(Attend, "tap CloseMail", "tap Panel_AttendEvent/ButtonClose", "wait 2", "screen", "tap Detail/ButtonGetReward", "wait 2", "screen");

		// quest 11 (QuestStep) is complete: its detail shows its 300 bluestones, which its reward button gives
		Shows(LoginTests.Screen(output, 1), "Panel_QuestPopupUI/ListTable/QuestOrder_011: toggle True", "Panel_QuestPopupUI/Detail/Title: label \"Guide: first battle\"",
			"Panel_QuestPopupUI/Detail/RewardGrid/item_2_2_300/Count: label \"300\"", "cash: label \"2,500\"");
		// the lobby's quest balloon shows it done
		Assert.Contains("QuestBalloon/QuestStatusLabel: label \"(1/1)\"", LoginTests.Screen(output, 1));
		// the reward (QuestRewardMessage) moves the popup on to quest 12: four of its five heroes
		Shows(LoginTests.Screen(output, 2), "cash: label \"2,800\"", "QuestOrder_011/ChapterLabel: label \"Chapter 11 (done)\"",
			"Panel_QuestPopupUI/Detail/Title: label \"Guide: a new hero\"", "Panel_QuestPopupUI/Detail/Progress: label \"Progress: 4 / 5\"");
	}

	[Fact]
	public void TheHeroInfosAchievementsTabGivesItsCompleteHeroMissionsReward()
	{
		string output = LoginTests.InLobby("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap Tabs/Achievements",
			"wait 1", "screen", "tap missionUnit(Clone)/buttonReward", "wait 3", "screen");

		// account_heroes.json's Aldric (hero 11, level 10) has reached his first hero mission's level, not his second's; the first
		// gives 20 bluestones
		string tab = LoginTests.Screen(output, 1);
		Shows(tab, "AchievementsTab/missionGrid/missionUnit(Clone)/progressText: label \"10 / 10\"", "AchievementsTab/missionGrid/missionUnit(Clone)/buttonReward: button",
			"AchievementsTab/missionGrid/missionUnit(Clone)/progressText: label \"10 / 20\"");
		string taken = LoginTests.Screen(output, 2);
		Assert.Contains("cash: label \"2,520\"", taken);
		Assert.DoesNotContain("buttonReward", taken);
	}
}

// A paid purchase, which only a test's own call to the billing stand-in (PayForTest) makes: the client and the game server
// stand-in in this process, the purchase through IAPManager, NPAManager and the stand-in's receipt check (ShopBuyProduct).
[Collection("Engine")]
public class ShopPurchaseTests
{
	[Fact]
	public void APaidPurchaseIsCreditedByItsReceipt()
	{
		SignedIn(() =>
		{
			NPA.NPAccount.Instance.PayForTest("aos.cash.550");
			IAPManager.Instance.PurchaseProduct(10002);
			Frames(() => GamePlayer.Instance.CurrentCash == 3050);
			// 550 bluestones (IAPInformationCSV 10002) on the account's 2500
			Assert.Equal(3050, GamePlayer.Instance.CurrentCash);
			Assert.True(GamePlayer.Instance.ShopComponent.HasPurchasedProduct(10002));
			// the transaction is finished with the billing stand-in, which ends the purchase
			Frames(() => !IAPManager.Instance.InProcess);
			Assert.False(IAPManager.Instance.InProcess);
		});
	}

	[Fact]
	public void APaidGrowthPackageOpensItsCashMissionsReward()
	{
		SignedIn(() =>
		{
			// the growth package (IAPInformationCSV 10021, a package box) goes on the buy list; its cash mission 502 (GrowMissionCSV,
			// complete on account_shop.json) then gives its 200 bluestones through MissionGrowPackageReward
			NPA.NPAccount.Instance.PayForTest("aos.package.10021");
			IAPManager.Instance.PurchaseProduct(10021);
			Frames(() => GamePlayer.Instance.ShopComponent.HasPurchasedProduct(10021));
			Assert.True(GamePlayer.Instance.ShopComponent.HasPurchasedProduct(10021));
			SendManager.SendMissionGrowPackageReward(502);
			Frames(() => GamePlayer.Instance.CurrentCash == 2700);
			Assert.Equal(2700, GamePlayer.Instance.CurrentCash);
		});
	}

	// The client signed in on a game server stand-in of its own (account_shop.json), the IAP table loaded.
	private static void SignedIn(System.Action check)
	{
		string db = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shop-purchase-" + System.Guid.NewGuid().ToString("N"));
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer.Server server = new GameServer.Server(System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "..", "..", "stubs", "GameServer", "settings.json"),
			"port=" + port, "account=account_shop.json", "dbOutput=" + System.IO.Path.Combine(db, "csvdb.db"));
		server.Start();
		try
		{
			Tests.ClientCoreTests.WithShippedTable<IAPInformationCSV>(() =>
			{
				UnityEngine.EngineLoop.Reset();
				Tests.NetworkTests.ConnectTo(server.Address);
				System.Type manager = typeof(SendManager).Assembly.GetType("CommunicationManager");
				bool signedIn = false;
				SendManager.SendAuth((p, reply, bytes) =>
				{
					manager.GetProperty("login_key").SetValue(null, (string)Newtonsoft.Json.Linq.JObject.Parse(reply)["LoginKey"]);
					return signedIn = true;
				}, 7, "token");
				Frames(() => signedIn);
				check();
			});
		}
		finally
		{
			server.Stop();
			System.IO.Directory.Delete(db, true);
		}
	}

	private static void Frames(System.Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			UnityEngine.EngineLoop.Frame();
		}
	}
}
