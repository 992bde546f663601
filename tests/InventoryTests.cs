using System.Linq;
using Xunit;

// The equipment inventory, the collection, the hero board and the skill preview, run from the lobby as a user runs them
// (the player with piped commands, against the game server stand-in and account_named.json's equipment).
[Collection("player")]
public class InventoryTests
{
	[Fact]
	public void TheInventoryListsLocksEnchantsAndSellsEquipment()
	{
		string output = LoginTests.Run("account_named.json", LoginTests.FromLobby(
			"tap BottomMenu/Button_Inventory", "wait 2", "screen",
			"tap EquipList_401", "tap itemInfo/ButtonEnchant", "wait 1", "tap EnchantPopup(Clone)/Tabs/All",
			"tap EnchantPopup(Clone)/ItemListGrid/EquipList_402", "tap EnchantPopup(Clone)/ItemListGrid/EquipList_403",
			"tap BtnEnchant", "tap MsgPopupPanel/Button_Ok", "wait 3", "tap TouchArea", "wait 1", "screen", "tap EnchantPopup(Clone)/ButtonBack",
			"tap SellFilterButton", "tap SellFilterPopup/ButtonConfirm", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap SellFilterPopup/Grade/Check1", "tap SellFilterPopup/Origin/Check2", "tap SellFilterPopup/ButtonConfirm", "wait 1",
			"tap SellSelectPopup/ButtonConfirm", "wait 2", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap EquipList_401", "tap itemInfo/ButtonLock", "wait 2", "screen",
			"tap SellFilterButton", "tap SellFilterPopup/Grade/Check3", "tap SellFilterPopup/ButtonConfirm", "wait 1",
			"tap SellSelectPopup/ButtonConfirm", "wait 2", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap EquipList_401", "tap itemInfo/ButtonUnlock", "wait 2",
			"tap SelectSellItemButton", "tap EquipList_405", "tap EquipList_401", "tap SellSelection/ButtonSell",
			"tap SellSelectPopup/ButtonConfirm", "wait 2", "screen"));

		// the list: account_named.json's nine items, the locked one marked
		string list = LoginTests.Screen(output, 1);
		Assert.Contains("InventoryPanel/itemCount: label \"9/50\"", list);
		Assert.Contains("EquipList_401/ItemName: label \"Silver Sword\"", list);
		Assert.Contains("EquipList_405/Lock: sprite", list);
		// two materials (75 + 50 XP and the research lab's 5 %: 131, of the 100 the first level needs) raise the Silver Sword to +1 for
		// 2 x 300 gold, with 31 of the second level's 200 (the estimate's 15.5 %)
		string enchanted = LoginTests.Screen(output, 2);
		Assert.Contains("EnchantPopup(Clone)/EnchantCount: label \"+1 / +5\"", enchanted);
		Assert.Contains("EnchantPopup(Clone)/EnchantPercent: label \"15.5 %\"", enchanted);
		Assert.Contains("gold: label \"119,400\"", enchanted);
		Assert.DoesNotContain("EquipList_402", enchanted);
		// the sell filter wants a grade and an origin first; grade 1 stage equipment then: the Iron Helm and the Iron Ring
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Choose at least one grade, origin.\"", LoginTests.Screen(output, 3));
		string filtered = LoginTests.Screen(output, 4);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Sold for 200 Gold.\"", filtered);
		Assert.Contains("InventoryPanel/itemCount: label \"5/50\"", filtered);
		// a lock
		string locked = LoginTests.Screen(output, 5);
		Assert.Contains("EquipList_401/Lock: sprite", locked);
		Assert.Contains("itemInfo/ButtonUnlock: button", locked);
		// the filter takes locked items too (grade 3: the locked Silver Sword and Silver Mail): the sale is refused
		string refused = LoginTests.Screen(output, 6);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Locked or worn equipment can't be sold or used up.\"", refused);
		Assert.Contains("InventoryPanel/itemCount: label \"5/50\"", refused);
		// unlocked, the Silver Sword sells for its 200 gold; the locked Silver Mail can't be picked
		string sold = LoginTests.Screen(output, 7);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Sold for 200 Gold.\"", sold);
		Assert.Contains("gold: label \"119,800\"", sold);
		Assert.Contains("InventoryPanel/itemCount: label \"4/50\"", sold);
	}

	[Fact]
	public void TheInventoryExpandsElevatesLimitBreaksAndFullyEnchants()
	{
		string[] enchant = { "tap itemInfo/ButtonEnchant", "wait 1", "tap EnchantPopup(Clone)/Tabs/All" };
		string[] confirm = { "tap MsgPopupPanel/Button_Ok", "wait 3", "tap TouchArea", "wait 1" };
		string output = LoginTests.Run("account_named.json", LoginTests.FromLobby(new[] {
			"tap BottomMenu/Button_Inventory", "wait 2", "tap ExpandInvenButton", "wait 1", "tap PurchaseButton", "wait 2", "screen",
			"tap EquipList_406", "tap itemInfo/ButtonElevation", "wait 1", "tap ConfirmElevationButton" }.Concat(confirm).Concat(new[] {
			"tap EquipList_406", "screen", "tap EquipList_407" }).Concat(enchant).Concat(new[] {
			"tap EnchantPopup(Clone)/ItemListGrid/EquipList_408", "tap BtnLimitBreak", "wait 1", "screen", "tap LimitBreakPopup/ButtonConfirm" }).Concat(confirm).Concat(new[] {
			"screen", "tap EnchantPopup(Clone)/ButtonBack", "tap EquipList_409" }).Concat(enchant).Concat(new[] {
			"tap EnchantPopup(Clone)/ItemListGrid/EquipList_404", "tap BtnEnchant" }).Concat(confirm).Concat(new[] { "screen" }).ToArray()));

		// ten more equipment slots for 100 bluestones (ShopCSV 120)
		string expanded = LoginTests.Screen(output, 1);
		Assert.Contains("InventoryPanel/itemCount: label \"9/60\"", expanded);
		Assert.Contains("cash: label \"2,400\"", expanded);
		// the Iron Helm at +5/5 becomes a Silver Helm at +0 for its iron ore and 2000 gold
		string elevated = LoginTests.Screen(output, 2);
		Assert.Contains("ItemInfoBasePrefab(Clone)/ItemName: label \"Silver Helm\"", elevated);
		Assert.Contains("ItemInfoBasePrefab(Clone)/ItemEnchantCount: label \"+0 / +5\"", elevated);
		Assert.Contains("gold: label \"118,000\"", elevated);
		// a second Gold Sword breaks the first one's limit: +6 at most, reached with its XP
		Assert.Contains("LimitBreakPopup/PopupDesc: label \"The maximum enchant becomes +6.\"", LoginTests.Screen(output, 3));
		Assert.Contains("EnchantPopup(Clone)/EnchantCount: label \"+6 / +6\"", LoginTests.Screen(output, 4));
		// the Gold Sword at +24 reaches +25: the fully enchanted popup
		string full = LoginTests.Screen(output, 5);
		Assert.Contains("EnchantPopup(Clone)/EnchantCount: label \"+25 / +25\"", full);
		Assert.Contains("FullEnchantPopup/ItemName: label \"Gold Sword\"", full);
	}

	[Fact]
	public void AnEnchantWithoutTheGoldIsRefusedByTheClient()
	{
		string output = LoginTests.Run("account_poor.json", LoginTests.FromLobby("tap BottomMenu/Button_Inventory", "wait 2", "tap EquipList_401", "tap itemInfo/ButtonEnchant", "wait 1",
			"tap EnchantPopup(Clone)/Tabs/All", "tap EnchantPopup(Clone)/ItemListGrid/EquipList_402", "tap EnchantPopup(Clone)/ItemListGrid/EquipList_403",
			"tap BtnEnchantDisabled", "wait 1", "screen", "tap MsgPopupPanel/Button_Confirm", "tap EnchantPopup(Clone)/ItemListGrid/EquipList_403", "wait 1", "screen",
			"tap BtnEnchant", "tap MsgPopupPanel/Button_Ok", "wait 3", "tap TouchArea", "wait 1", "screen"));

		// two materials cost 600 gold of the 500 held: the popup, nothing sent; one material (300) goes
		// (the estimate follows the gauge's loops: two materials reach +1, one stays at +0)
		string refused = LoginTests.Screen(output, 1);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You do not have enough gold to enchant.\"", refused);
		Assert.Contains("gold: label \"500\"", refused);
		Assert.Contains("EnchantPopup(Clone)/EnchantCount: label \"+1 / +5\"", refused);
		Assert.Contains("EnchantPopup(Clone)/EnchantCount: label \"+0 / +5\"", LoginTests.Screen(output, 2));
		Assert.Contains("gold: label \"200\"", LoginTests.Screen(output, 3));
	}

	private static readonly string[] HeroInfo = { "tap BottomMenu/Button_Collection", "wait 2", "tap Tabs/Heroes", "wait 1", "tap HeroThumbPrefab(Clone)", "wait 1" };

	[Fact]
	public void TheCollectionShowsHeroesEquipmentAndCardsAndItemsLinkToIt()
	{
		string output = LoginTests.Run("account_named.json", LoginTests.FromLobby("tap BottomMenu/Button_Inventory", "wait 2", "tap EquipList_404", "tap itemInfo/ButtonSellItem",
			"tap MsgPopupPanel/Button_Ok", "wait 1", "tap MsgPopupPanel/Button_Confirm", "tap InventoryPanel/ButtonBack",
			HeroInfo[0], HeroInfo[1], HeroInfo[2], HeroInfo[3], "screen", HeroInfo[4], HeroInfo[5], "screen",
			"tap CollectionHeroInfoPopup/Tabs/Stat", "wait 1", "screen", "tap CollectionHeroInfoPopup/Tabs/Base", "tap BaseInfoTab/ButtonSkillInfo", "wait 1",
			"tap CollectionHeroInfoSkillDetailInfoPopup/ButtonLevelUp", "screen", "tap CollectionHeroInfoSkillDetailInfoPopup/ButtonClose",
			"tap CollectionHeroInfoPopup/ButtonPrevious", "wait 1", "screen", "tap CollectionHeroInfoPopup/ButtonBack",
			"tap HeroesTab/TabButtonGrid/TabButtonPrefab(Clone)#2", "wait 1", "tap HeroesByClassView/Grid/HeroPrefab(Clone)", "wait 1", "screen", "tap CollectionHeroInfoPopup/ButtonBack",
			"tap Tabs/Equipments", "wait 1", "tap TabButtonEquipmentOriginPrefab(Clone)", "wait 1", "tap item_6_60102_0", "wait 1", "tap ElevationTreeGrid/60302", "wait 1", "tap ButtonEnchantUp", "screen",
			"tap CollectionEquipInfo/ButtonClose", "tap Tabs/StrategyCards", "wait 1", "tap StrategyCard_1", "wait 1", "screen",
			"tap StrategyCardInfoPopup(Clone)/ButtonClose", "tap TabButtonGrid/TabButtonPrefab(Clone)#2", "wait 1", "screen", "tap CollectionPopup/ButtonBack",
			"tap BottomMenu/Button_Inventory", "wait 2", "tap EquipList_401", "tap ItemInfoBasePrefab(Clone)/BtnCollection", "wait 1", "screen",
			"tap CollectionEquipInfo/ButtonClose", "tap itemInfo/ButtonEnchant", "wait 1", "tap BaseItemIconPosition/item_6_60301_0", "wait 1",
			"tap ItemInfoPopupGeneral/ButtonCollection", "wait 1", "screen"));

		// the heroes of HeroClientCSV that are for the user, by grade
		string heroes = LoginTests.Screen(output, 1);
		Assert.Contains("Grid/HeroThumbPrefab(Clone)/HeroName: label \"Aldric\"", heroes);
		Assert.Contains("Grid/HeroThumbPrefab(Clone)/HeroName: label \"Yuria\"", heroes);
		Assert.DoesNotContain("Minotaur", heroes);
		// the first one's base tab: role, attack type (its normal attack's damage) and skills; its stat tab (HeroStatTableCSV)
		string info = LoginTests.Screen(output, 2);
		Assert.Contains("CollectionHeroInfoPopup/BaseInfoTab/Role: label \"Tank\"", info);
		Assert.Contains("BaseInfoTab/AttackType: label \"(Attack Physical)\"", info);
		Assert.Contains("BaseInfoTab/Skills/Skill1/Name: label \"Aldric Skill\"", info);
		Assert.Contains("Stats/HitPoint/CollectionHeroStatUnitPrefab(Clone)/Level1Stat: label \"1,800\"", LoginTests.Screen(output, 3));
		// its skill detail, shown at level 2
		string skill = LoginTests.Screen(output, 4);
		Assert.Contains("CollectionHeroInfoSkillDetailInfoPopup/SkillDetail/SkillName: label \"Aldric Skill\"", skill);
		Assert.Contains("CollectionHeroInfoSkillDetailInfoPopup/CurrentLevel: label \"Skill level 2\"", skill);
		// the previous hero wraps to the last, Yuria: her skills, none of which does damage
		string yuria = LoginTests.Screen(output, 5);
		Assert.Contains("BaseInfoTab/Skills/Skill2/Name: label \"Yuria Second Skill\"", yuria);
		Assert.Contains("BaseInfoTab/Skills/Skill3/Name: label \"Yuria Ultimate\"", yuria);
		// the Tanker tab: Aldric's large thumb opens his info
		Assert.Contains("BaseInfoTab/Skills/Skill1/Name: label \"Aldric Skill\"", LoginTests.Screen(output, 6));
		// the tankers' stage equipment (CollectionCSV 41): the Iron set; a piece's info at +1
		string equipment = LoginTests.Screen(output, 7);
		Assert.Contains("EquipmentsTab/Title: label \"Stage equipment for tankers\"", equipment);
		// the second hero type's tab (CollectionCSV 44): magic dealers, in their colour
		Assert.Contains("TabButtonHeroTypesPrefab(Clone)/ClassName: label \"[2B7A0D]", equipment);
		Assert.Contains("EquipSetGroupPrefab(Clone)/SetName: label \"Iron Set\"", equipment);
		Assert.Contains("Slots/Accessory/item_6_60105_0/ItemName: label \"Iron Ring\"", equipment);
		// CollectionInfo: the Iron Sword is held, the Iron Mail never was, the Iron Ring was (sold above)
		Assert.Contains("Slots/Weapon/item_6_60101_0/owned: sprite", equipment);
		Assert.Contains("Slots/Armor/item_6_60103_0/neverOwned: sprite", equipment);
		Assert.DoesNotContain("item_6_60105_0/owned", equipment);
		Assert.DoesNotContain("item_6_60105_0/neverOwned", equipment);
		Assert.Contains("CollectionEquipInfo/EnchantCount: label \"+1 / +20\"", equipment);
		// the Iron Helm's elevation tree: its Silver Helm row shows that item
		Assert.Contains("CollectionEquipInfo/itemInfo/ItemName: label \"Silver Helm\"", equipment);
		// the strategy cards: a card row's tap shows the card's info
		Assert.Contains("StrategyCardsTab/Grid/StrategyCard_1/CardName: label \"Rally\"", LoginTests.Screen(output, 8));
		Assert.Contains("StrategyCardInfoPopup(Clone)/cardInfoText: label \"Given at the start.\"", LoginTests.Screen(output, 8));
		// the colour tabs (CollectionCSV type 3): the second, Blue, lists Meteor
		string blue = LoginTests.Screen(output, 9);
		Assert.Contains("TabButtonGrid/TabButtonPrefab(Clone)/CardName: label \"Blue cards\"", blue);
		Assert.Contains("StrategyCardsTab/Grid/StrategyCard_2/CardName: label \"Meteor\"", blue);
		// an inventory item's info, and an item's tooltip (the enchant popup's item), link to its collection page
		Assert.Contains("CollectionEquipInfo/itemInfo/ItemName: label \"Silver Sword\"", LoginTests.Screen(output, 10));
		string tooltip = LoginTests.Screen(output, 11);
		Assert.Contains("ItemInfoPopupGeneral/ItemInfoBasePosition/ItemInfoBasePrefab(Clone)/ItemName: label \"Silver Sword\"", tooltip);
		Assert.Contains("CollectionEquipInfo/itemInfo/ItemName: label \"Silver Sword\"", tooltip);
	}

	[Fact]
	public void TheHeroBoardWritesLikesAndDeletesComments()
	{
		string output = LoginTests.Run("account_named.json", LoginTests.FromLobby(HeroInfo.Concat(new[] {
			"tap CollectionHeroInfoPopup/ButtonBoard", "wait 1", "tap BoardPopup/ButtonWrite", "wait 1", "screen", "tap MsgPopupPanel/Button_Confirm",
			"type BoardPopup/content Strong knight", "tap BoardPopup/ButtonWrite", "wait 1", "type BoardPopup/content Good tank", "tap BoardPopup/ButtonWrite", "wait 1",
			"tap ThreadPrefab(Clone)/ButtonLike", "wait 1", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap ThreadPrefab(Clone)/ButtonLike", "wait 1", "screen", "tap MsgPopupPanel/Button_Confirm", "tap ThreadPrefab(Clone)/ButtonDelete", "wait 1", "screen" }).ToArray()));

		// an empty comment is refused
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Write something first.\"", LoginTests.Screen(output, 1));
		// two comments, newest first; a like counts once
		string liked = LoginTests.Screen(output, 2);
		Assert.Contains("tableUI/ThreadPrefab(Clone)/Content: label \"Good tank\"", liked);
		Assert.Contains("tableUI/ThreadPrefab(Clone)/Content: label \"Strong knight\"", liked);
		Assert.Contains("tableUI/ThreadPrefab(Clone)/LikeCount: label \"1\"", liked);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You already liked this comment.\"", LoginTests.Screen(output, 3));
		// the writer deletes a comment
		string deleted = LoginTests.Screen(output, 4);
		Assert.DoesNotContain("Good tank", deleted);
		Assert.Contains("tableUI/ThreadPrefab(Clone)/Content: label \"Strong knight\"", deleted);
	}

	[Fact]
	public void TheSkillPreviewPlaysAPresetAndGoesBackToTheCollection()
	{
		string output = LoginTests.Run("account_named.json", LoginTests.FromLobby(HeroInfo.Concat(new[] {
			"tap CollectionHeroInfoPopup/ButtonNext", "tap CollectionHeroInfoPopup/ButtonNext", "tap CollectionHeroInfoPopup/ButtonSkill", "wait 10", "scene",
			"tap Skills/Button_0", "wait 5", "screen", "tap Skills/Button_2", "wait 1", "wait 85", "screen", "tap ButtonBack", "wait 15", "screen" }).ToArray()));

		// the skill scene of the third hero (Mira); each button plays the hero's preset of its slot (SkillPresetCSV): the basic
		// skill her attack, the ultimate her ultimate; the team HP bars stand (not empty); back goes to the lobby with the collection open again
		Assert.StartsWith("SceneBattleSkill", LoginTests.Screen(output, 1));
		Assert.Contains("UI Root/SkillName: label \"[FFFFFF]Mira Attack[-] [FFFFFF](Magic)[-]\"", LoginTests.Screen(output, 2));
		Assert.Contains("UI Root/EnemyTeamHP: slider", LoginTests.Screen(output, 2));
		Assert.DoesNotMatch("(?m)TeamHP: slider 0\\r?$", LoginTests.Screen(output, 2));
		Assert.Contains("UI Root/SkillName: label \"[FFFFFF]Mira Ultimate[-] [FFFFFF](Magic)[-]\"", LoginTests.Screen(output, 3));
		// the preview's battle runs on, past a battle's time limit, with no error popup ending it
		Assert.Matches("UI Root/UI_GameTime: label \"01:4\\d\"", LoginTests.Screen(output, 3));
		Assert.DoesNotContain("MsgPopupPanel", LoginTests.Screen(output, 3));
		string back = LoginTests.Screen(output, 4);
		Assert.StartsWith("SceneMain", back);
		Assert.Contains("UI Root/CollectionPopup/Tabs/Equipments: button", back);
	}

	[Fact]
	public void AComparedRatioStatThatFallsShowsItsDrop()
	{
		// an item with 10 % more HP against one with 20 %: the drop in red, as large as it is
		Assert.Equal(" [FC0307](-10%)[-]", GameDataUtility.GetItemCompareString(VALMEBEX.GameLogic.Items.ItemStatType.MaxHitPointProportion, 0.1f, 0.2f));
	}
}
