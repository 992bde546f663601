using System.Linq;
using Xunit;

// The equipment inventory, the collection, the hero board and the skill preview, run from the lobby as a user runs them
// (the player with piped commands, against the game server stand-in and account_named.json's equipment).
[Collection("player")]
public class InventoryTests
{
	private static readonly string[] Login = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40" };

	private static string[] Commands(params string[] commands)
	{
		string[] all = new string[Login.Length + commands.Length];
		Login.CopyTo(all, 0);
		commands.CopyTo(all, Login.Length);
		return all;
	}

	[Fact]
	public void TheInventoryListsLocksEnchantsAndSellsEquipment()
	{
		string output = LoginTests.Run("account_named.json", Commands(
			"tap BottomMenu/Button_Inventory", "wait 2", "screen",
			"tap EquipList_401", "tap itemInfo/ButtonEnchant", "wait 1", "tap EnchantPopup(Clone)/Tabs/All",
			"tap EnchantPopup(Clone)/ItemListGrid/EquipList_402", "tap EnchantPopup(Clone)/ItemListGrid/EquipList_403",
			"tap BtnEnchant", "tap MsgPopupPanel/Button_Ok", "wait 3", "tap TouchArea", "wait 1", "screen", "tap EnchantPopup(Clone)/ButtonBack",
			"tap EquipList_404", "tap itemInfo/ButtonLock", "wait 2", "screen",
			"tap SellFilterButton", "tap SellFilterPopup/ButtonConfirm", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap SelectSellItemButton", "tap EquipList_404", "tap EquipList_401", "tap SellSelection/ButtonSell",
			"tap SellSelectPopup/ButtonConfirm", "wait 2", "screen"));

		// the list: account_named.json's five items, the locked one marked
		string list = LoginTests.Screen(output, 1);
		Assert.Contains("InventoryPanel/itemCount: label \"5/50\"", list);
		Assert.Contains("EquipList_401/ItemName: label \"Silver Sword\"", list);
		Assert.Contains("EquipList_405/Lock: sprite", list);
		// two materials (75 + 50 XP of the 100 the first level needs) raise the Silver Sword to +1 for 2 x 300 gold
		string enchanted = LoginTests.Screen(output, 2);
		Assert.Contains("EnchantPopup(Clone)/EnchantCount: label \"+1 / +5\"", enchanted);
		Assert.Contains("gold: label \"119,400\"", enchanted);
		Assert.DoesNotContain("EquipList_402", enchanted);
		// a lock
		string locked = LoginTests.Screen(output, 3);
		Assert.Contains("EquipList_404/Lock: sprite", locked);
		Assert.Contains("itemInfo/ButtonUnlock: button", locked);
		// the sell filter wants a grade and an origin
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Choose at least one grade, origin.\"", LoginTests.Screen(output, 4));
		// the locked item can't be picked for the sale; the Silver Sword sells for its 200 gold
		string sold = LoginTests.Screen(output, 5);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Sold for 200 Gold.\"", sold);
		Assert.Contains("gold: label \"119,600\"", sold);
		Assert.Contains("InventoryPanel/itemCount: label \"2/50\"", sold);
	}

	private static readonly string[] HeroInfo = { "tap BottomMenu/Button_Collection", "wait 2", "tap Tabs/Heroes", "wait 1", "tap HeroThumbPrefab(Clone)", "wait 1" };

	[Fact]
	public void TheCollectionListsTheHeroesAndShowsAHerosInfo()
	{
		string output = LoginTests.Run("account_named.json", Commands(HeroInfo[0], HeroInfo[1], HeroInfo[2], HeroInfo[3], "screen", HeroInfo[4], HeroInfo[5], "screen"));

		// the heroes of HeroClientCSV that are for the user, by grade
		string heroes = LoginTests.Screen(output, 1);
		Assert.Contains("Grid/HeroThumbPrefab(Clone)/HeroName: label \"Aldric\"", heroes);
		Assert.Contains("Grid/HeroThumbPrefab(Clone)/HeroName: label \"Yuria\"", heroes);
		Assert.DoesNotContain("Minotaur", heroes);
		// the first one's base tab: role, attack type (its normal attack's damage) and skills
		string info = LoginTests.Screen(output, 2);
		Assert.Contains("CollectionHeroInfoPopup/BaseInfoTab/Role: label \"Tank\"", info);
		Assert.Contains("BaseInfoTab/AttackType: label \"(Attack Physical)\"", info);
		Assert.Contains("BaseInfoTab/Skills/Skill1/Name: label \"Aldric Skill\"", info);
	}

	[Fact]
	public void TheHeroBoardWritesLikesAndDeletesComments()
	{
		string output = LoginTests.Run("account_named.json", Commands(HeroInfo.Concat(new[] {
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
		Assert.Contains("Code : 180004, 9007", LoginTests.Screen(output, 3));
		// the writer deletes a comment
		string deleted = LoginTests.Screen(output, 4);
		Assert.DoesNotContain("Good tank", deleted);
		Assert.Contains("tableUI/ThreadPrefab(Clone)/Content: label \"Strong knight\"", deleted);
	}

	[Fact]
	public void TheSkillPreviewPlaysAPresetAndGoesBackToTheCollection()
	{
		string output = LoginTests.Run("account_named.json", Commands(HeroInfo.Concat(new[] {
			"tap CollectionHeroInfoPopup/ButtonSkill", "wait 10", "scene", "tap Skills/Button_2", "wait 1", "screen", "tap ButtonBack", "wait 15", "screen" }).ToArray()));

		// the skill scene; its ultimate button plays the hero's preset of that slot (SkillPresetCSV: its Active01 skill); back goes to
		// the lobby with the collection open again
		Assert.StartsWith("SceneBattleSkill", LoginTests.Screen(output, 1));
		Assert.Contains("UI Root/SkillName: label \"[FFFFFF]Aldric Skill[-] [FFFFFF](Physical)[-]\"", LoginTests.Screen(output, 2));
		string back = LoginTests.Screen(output, 3);
		Assert.StartsWith("SceneMain", back);
		Assert.Contains("UI Root/CollectionPopup/Tabs/Equipments: button", back);
	}
}
