using System.Linq;
using Xunit;

// The hero jobs run as a user runs them: from the lobby's team menu to the team screen, a hero's info and its popups.
[Collection("player")]
public class HeroesTests
{
	private static string Run(params string[] commands)
	{
		return RunOn("account_named.json", commands);
	}

	private static string RunOn(string account, params string[] commands)
	{
		return LoginTests.InLobby(account, commands);
	}

	[Fact]
	public void AHeroThumbOpensItsInfoAndExpBooksRaiseItsLevel()
	{
		string output = Run("tap Menus/Team", "wait 3", "tap PVETeam/Slot4/Hero_3", "wait 2", "screen",
			"tap ButtonExpUp", "wait 2", "tap HeroInfoExpUpIcon_1", "tap HeroInfoExperienceAdd/ButtonApply", "wait 3", "screen",
			"tap HeroInfoPopup(Clone)/GaugeRoot/(Clone)", "tap BaseInfoTab/Equip/Slot2", "wait 2", "tap ItemEquipPopup(Clone)/ButtonSort", "wait 1", "screen");

		// Yuria (account_named.json: level 3, 450 of the 810 xp of level 4 at grade 5) in the story team's fourth slot
		string info = LoginTests.Screen(output, 1);
		Assert.Contains("HeroInfoPopup(Clone)/HeroLevelText: label \"Lv.3\"", info);
		Assert.Contains("HeroInfoPopup(Clone)/HeroExpRate: label \"56 %\"", info);
		Assert.Contains("BaseInfoTab/Characteristics: label \"A priest who keeps allies standing.\"", info);
		// a large exp book (500 xp) takes her to level 4 with 140 of its 1,260 xp; one of the three books is left
		string levelled = LoginTests.Screen(output, 2);
		Assert.Contains("HeroInfoPopup(Clone)/HeroLevelText: label \"Lv.4\"", levelled);
		Assert.Contains("HeroInfoPopup(Clone)/HeroExpRate: label \"11 %\"", levelled);
		// her helm slot lists the two iron helms by grade (403 first); the sort button puts the +5 one first
		Assert.Contains("ItemListGrid/EquipList_406/New: sprite \nUI Root/ItemEquipPopup(Clone)/ItemListGrid/EquipList_403: button", LoginTests.Screen(output, 3));
		// the gauge's level-up effect, shown with the gain, hides itself at its clip's end
		Assert.Contains("no active object HeroInfoPopup(Clone)/GaugeRoot/(Clone)", output);
	}

	[Fact]
	public void ASkillLevelUpSpendsGoldAndAScroll()
	{
		string output = Run("tap Menus/Team", "wait 3", "tap PVETeam/Slot4/Hero_3", "wait 2", "tap ButtonSkillInfo", "wait 1",
			"tap HeroInfoSkillDetailItem_1/Trigger", "screen", "tap ButtonLevelUp", "wait 3", "screen");

		// her second skill at level 1: level 2 costs 1,000 gold and one of the 20 skill scrolls
		string before = LoginTests.Screen(output, 1);
		Assert.Contains("SkillDetail/SkillName: label \"Yuria Second Skill\"", before);
		Assert.Contains("SkillDetail/SkillLevel: label \"Lv.1\"", before);
		Assert.Contains("SkillLevelUpCost: label \"1000\"", before);
		string after = LoginTests.Screen(output, 2);
		Assert.Contains("SkillDetail/SkillLevel: label \"Lv.2\"", after);
		Assert.Contains("SkillUpgradeItemCurrentAmount: label \"19\"", after);
		Assert.Contains("SkillLevelUpCost: label \"2000\"", after);
		Assert.Contains("gold: label \"119,000\"", after);
	}

	[Fact]
	public void APromotionStartsForGoldEndsWithTicketsOrWhenItsTimeIsUpAndSaysWhenTicketsFallShort()
	{
		// account_heroes.json: Kest (grade 4) and Mira (grade 5) at their grade's max level, Yuria's promotion over, 4 tickets
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot2/Hero_1", "wait 2",
			"tap HeroInfoPopup(Clone)/ButtonGradeUp", "wait 1", "tap HeroInfoGradeUpPopup/ButtonConfirm", "wait 3", "screen",
			"tap HeroInfoPopup(Clone)/ButtonExpUp", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 3", "screen",
			"tap TranCutsceneRoot(Clone)/ButtonClose", "wait 1", "tap HeroInfoPopup(Clone)/ButtonClose", "wait 1",
			"tap PVETeam/Slot3/Hero_2", "wait 2", "tap HeroInfoPopup(Clone)/ButtonGradeUp", "wait 1", "screen", "tap HeroInfoGradeUpPopup/ButtonInstant", "wait 2",
			"tap HeroInfoGradeUpPopup/ButtonConfirm", "wait 3",
			"tap HeroInfoPopup(Clone)/ButtonExpUp", "wait 1", "screen", "tap MsgPopupPanel/Button_Confirm", "wait 1", "tap HeroInfoPopup(Clone)/ButtonClose", "wait 1",
			"tap PVETeam/Slot4/Hero_3", "wait 3", "screen");

		// Kest's promotion costs 40,000 gold and runs 4 hours; his 4 tickets end it at once: grade 5, whose max level is 50
		string started = LoginTests.Screen(output, 1);
		Assert.Contains("gold: label \"80,000\"", started);
		Assert.Contains("HeroInfoPopup(Clone)/HeroExpRate: label \"3h 59m", started);
		string promoted = LoginTests.Screen(output, 2);
		Assert.Contains("HeroInfoPopup(Clone)/HeroLevelText: label \"Lv.40\"", promoted);
		Assert.Contains("TranCutsceneRoot(Clone)/GradeUpRewardLabel: label \"Skills now reach level 5; 4 rune slots open.\"", promoted);
		// Mira's needs 5 tickets and none is left: the instant button's cover lies over it and takes the tap, so only the timed one starts
		string covered = LoginTests.Screen(output, 3);
		Assert.Contains("HeroInfoGradeUpPopup/ButtonInstant/ButtonInstantDisable: sprite", covered);
		Assert.DoesNotContain("ButtonConfirm/ButtonDisable", covered);
		// it runs 5 hours: no ticket is left to end it
		string confirmed = LoginTests.Screen(output, 4);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You do not have enough promotion tickets.\"", confirmed);
		Assert.Contains("HeroInfoPopup(Clone)/HeroExpRate: label \"4h 59m", confirmed);
		// Yuria's promotion is over: a tap on her thumb ends it for nothing, her power rises
		string ended = LoginTests.Screen(output, 5);
		Assert.Contains("gold: label \"30,000\"", ended);
		Assert.Contains("PVETeam/Slot4/Power: label \"1,304\"", ended);
		Assert.Contains("TranCutsceneRoot(Clone)/ButtonClose: button", ended);
	}

	[Fact]
	public void AConditionPotionPutsAHeroInTopConditionAndTheTabsShowItsStatsAndStory()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2",
			"tap Tabs/Biography", "tap HeroInfoPopup(Clone)/ButtonDetailStat", "wait 1", "screen",
			"tap HeroInfoPopup(Clone)/ButtonCondition", "wait 1", "tap UseConditionUpItemButton", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 3", "screen");

		string tabs = LoginTests.Screen(output, 1);
		Assert.Contains("DetailStat/Left/DetailStatPrefab(Clone)/statName: label \"Armor\"", tabs);
		Assert.Contains("BiographyTabPrefab(Clone)/Biography: label \"Aldric joined the company long ago.\"", tabs);
		// one of the two potions: Aldric goes from normal condition (skills at 100 %) to the best (140 %)
		string potion = LoginTests.Screen(output, 2);
		Assert.Contains("ConditionUpItemCount: label \"1 / 1\"", potion);
		Assert.Contains("ConditionDescLabel: label \"Condition: [05BFD8]Best[-]", potion);
	}

	[Fact]
	public void TheStoryTeamIsCopiedToTheLeagueItsTagBonusShowsItsFormationChangesAndAFormationBuffRises()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "screen", "tap ButtonSyncToLeague", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen",
			"tap PVETeam/ButtonInfo", "wait 2", "tap Tabs/Tab_Tag", "tap TagPanel/ButtonTag", "screen", "tap TagUI/TagUnitGrid/001", "tap Tabs/Tab_Formation", "tap SetFormation/Three_Two/Unselected", "wait 2",
			"tap FormationBuffInfo/Front/Button", "wait 1", "tap FormationLevelUpPopup/ButtonOk", "wait 2", "screen",
			"tap TeamManagePanelPopup(Clone)/ButtonClose", "tap ButtonSyncToPvE", "tap MsgPopupPanel/Button_Cancel", "tap LeagueTeam/ButtonInfo", "wait 2",
			"drag CurrentTeam/Slot4/Hero_3 CurrentTeam/Slot1/Hero_0", "wait 2", "screen");

		// the league team (Kest, Aldric, Mira) gets the story team's four heroes, and its power
		Assert.Contains("TeamManagePanel/LeagueTeamPower: label \"3,499\"", LoginTests.Screen(output, 1));
		// the story team's thumbs show each hero's grade as stars: Aldric's six, Kest's four
		Assert.Equal(new[] { 6, 4 }, new[] { "Slot1/Hero_0", "Slot2/Hero_1" }.Select(slot => System.Text.RegularExpressions.Regex.Matches(LoginTests.Screen(output, 1), "PVETeam/" + slot + "/heroGradeGrid/Star\\d: sprite star").Count));
		string copied = LoginTests.Screen(output, 2);
		Assert.Contains("TeamManagePanel/LeagueTeamPower: label \"4,733\"", copied);
		Assert.Contains("TeamManagePanel/LeagueTeam/Slot4/Hero_3: button", copied);
		// the story team's tags: Aldric, Kest and Mira carry Brave (their hero data's tags), whose bonus is on at three carriers
		string tags = LoginTests.Screen(output, 3);
		Assert.Contains("TagUI/TagUnitGrid/001/CountDisabled: label \"3/3\"", tags);
		Assert.Contains("TagUI/TagUnitGrid/001/Activated: sprite", tags);
		Assert.Contains("TagUI/Buff1/On: label \"Tag bonus: Physical attack +10%\"", tags);
		// a tag cell takes a touch: its press shows "Brave" as a tooltip, its release (in the same tap) closes it again
		Assert.Contains("TagUI/TagUnitGrid/001: button", tags);
		// the story team's popup: three in front, two behind; 1000 formation points raise the front line buff to its last level
		string formation = LoginTests.Screen(output, 4);
		Assert.DoesNotContain("Panel_Tooltip(Clone)", formation);
		Assert.Contains("SetFormation/Three_Two/Selected: button", formation);
		Assert.Contains("SetFormation/Two_Three/Unselected: button", formation);
		Assert.Contains("FormationBuffInfo/Front/Description: label \"Front line Lv.Max\"", formation);
		Assert.Contains("FormationBuffInfo/Points: label \"Points: 0\"", formation);
		Assert.Contains("FormationBuffInfo/Title: label \"Formation Lv.4\"", formation);
		// in the league team's popup Yuria (fourth) is dragged onto Aldric (first): they swap
		string swapped = LoginTests.Screen(output, 5);
		Assert.Contains("CurrentTeam/Slot1/Power: label \"1,234\"", swapped);
		Assert.Contains("CurrentTeam/Slot4/Power: label \"879\"", swapped);
	}

	[Fact]
	public void TheExploreSetUpsTeamButtonOpensTheTeamPopupWhereAHeroFromTheListJoinsTheTeamAndTheSetUpShowsItsPower()
	{
		string output = RunOn("account_arena.json", "tap Menus/Explore", "wait 3", "tap chapter1/Area1", "wait 2", "tap Stage_100101", "wait 1",
			"tap Panel_Stage/ButtonStart", "wait 2", "screen", "tap ButtonTeamManage", "wait 2", "drag TeamHeroList/HeroListGrid/15 CurrentTeam/Slot4/Hero_3", "wait 2",
			"tap TeamManagePanelPopup(Clone)/ButtonClose", "wait 1", "tap CombatSetup_Explore/ButtonMyTeam", "wait 1", "screen");

		// the story team's Yuria (Lv.3, power 385) leaves for a second Aldric (Lv.7, 694) from the list: 2,284 - 385 + 694
		Assert.Contains("CombatSetup_Explore/MyTeam/Power: label \"2,284\"", LoginTests.Screen(output, 1));
		// its battle ground: stage 100101's three enemies in the rows of their formation (Two_Three), as the raid's set-up shows its boss
		Assert.Contains("AnalysisBattleGround/Formation/Right/Rear/Cell3/HeroThumbRoundPrefab(Clone)/Frame: sprite", LoginTests.Screen(output, 1));
		Assert.Contains("CombatSetup_Explore/MyTeam/Power: label \"2,593\"", LoginTests.Screen(output, 2));
		// its my-team tab: the battle ground shows my heroes' targets (the left arrows) instead of the enemy's
		Assert.Contains("AnalysisBattleGround/Arrows/Left1: sprite", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void AHeroAwayOnAConquestDoesNotJoinTheTeam()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap LeagueTeam/ButtonInfo", "wait 2",
			"drag TeamHeroList/HeroListGrid/15 CurrentTeam/Slot1/Hero_0", "wait 1", "screen", "tap TeamHeroList/ButtonSortClass", "wait 1", "screen");

		// Tor (account_heroes.json's conquest) is dropped on Kest, the league team's first: the code refuses, the team stays
		string refused = LoginTests.Screen(output, 1);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"This hero is away on a conquest.\"", refused);
		Assert.Contains("TeamManagePanelPopup(Clone)/TeamPower: label \"3,499\"", refused);
		// the class button steps the list's class filter to its first class (no name of its own): Tor, a tanker, leaves the list
		string filtered = LoginTests.Screen(output, 2);
		Assert.Contains("TeamHeroList/ButtonSortClassTextActivated: label \"\"", filtered);
		Assert.DoesNotContain("TeamHeroList/HeroListGrid/15", filtered);
	}

	[Fact]
	public void ASkinIsBoughtWornAndEnchantedWithSkinPointsTheNextIsTooDearAndRuneConversionWantsAHigherRank()
	{
		string output = Run("tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap Tabs/Skin", "wait 2",
			"tap skin_100102", "wait 1", "tap ButtonBuySkin", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 3", "tap Get_Skin(Clone)/ButtonClose",
			"tap ButtonEquipSkin", "wait 2", "tap SkinStatGrid/Stat1/EnchantButton", "wait 1", "tap SkinStatEnchantPopup/ButtonSpr", "wait 2", "screen",
			"tap SkinStatGrid/Stat1/EnchantButton", "wait 1", "tap SkinStatEnchantPopup/ButtonSpr", "wait 2",
			"tap SkinStatGrid/Stat1/EnchantButton", "wait 1", "tap SkinStatEnchantPopup/ButtonSpr", "wait 2", "screen", "tap SkinStatEnchantPopup/ButtonClose",
			"tap HeroInfoPopup(Clone)/ButtonRight", "wait 2", "tap skin_100202", "wait 1", "tap ButtonBuySkin", "wait 1", "screen",
			"tap Tabs/Rune", "wait 2", "tap ButtonRunePieceChange", "wait 1", "screen");

		// Aldric's festival skin costs 300 of the 500 skin points; worn, its HP stat enchanted once for 50 more
		string worn = LoginTests.Screen(output, 1);
		Assert.Contains("SkinListGrid/skin_100102/InfoLabel: label \"Worn\"", worn);
		Assert.Contains("SkinListGrid/skin_100101/InfoLabel: label \"Owned\"", worn);
		Assert.Contains("HeroThumbPrefab(Clone)/SkinName: label \"Festival\"", worn);
		Assert.Contains("SkinStatGrid/Stat1/EnchantLevel: label \"1/5\"", worn);
		Assert.Contains("SkinTabPrefab(Clone)/SkinPoint: label \"150\"", worn);
		// the second costs 100; the third's 150 is more than the 50 left: the code turns its button's collider off, no tap is taken
		string dear = LoginTests.Screen(output, 2);
		Assert.Contains("SkinStatGrid/Stat1/EnchantLevel: label \"2/5\"", dear);
		Assert.Contains("SkinTabPrefab(Clone)/SkinPoint: label \"50\"", dear);
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output, "skin/enchant ->").Count);
		// Kest's festival skin (300) is more than the 50 left: its price shows red and its buy button (collider off) takes no tap
		Assert.Contains("SkinTabPrefab(Clone)/CurrencyAmount: label \"[EA0001]300\"", LoginTests.Screen(output, 3));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "skin/buy ->"));
		// rune piece conversion opens at account rank 7 (account_named.json's account is rank 5)
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Reach account rank 7 to use this feature.\"", LoginTests.Screen(output, 4));
	}

	[Fact]
	public void TheRecommendedSetIsWornAndTakenOffAndASlotsItemIsPickedFromTheOwnedItemsOfItsKind()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap ButtonRecommend", "wait 2",
			"tap ButtonDetailStat", "wait 1", "screen", "tap ButtonDetailStat", "tap ButtonUnequipAll", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen", "tap BaseInfoTab/Equip/Slot1", "wait 2", "screen",
			"tap EquipList_406", "wait 1", "tap ItemEquipSelectedPopupPrefab(Clone)/ButtonItemEquip", "wait 1", "screen", "tap MsgPopupPanel/Button_Ok", "wait 2",
			"tap ItemEquipPopup(Clone)/ButtonClose", "wait 1", "screen",
			"tap BaseInfoTab/Equip/Slot1", "wait 2", "tap EquippedItemPosition/ItemInfoPopupPrefab(Clone)/ButtonLock", "wait 2", "tap EquippedItemPosition/ItemInfoPopupPrefab(Clone)/ButtonItemUnequip", "wait 2", "screen",
			"tap EquipList_401", "tap SelectedItemPosition/ItemEquipSelectedPopupPrefab(Clone)/ButtonSellItem", "tap MsgPopupPanel/Button_Ok", "wait 2", "tap MsgPopupPanel/Button_Confirm",
			"tap Tabs/EquipHelmet/Normal", "wait 1", "screen");

		// account_heroes.json's iron set: the recommended helm, mail and boots go on Aldric (a set of three pieces)
		string worn = LoginTests.Screen(output, 1);
		Assert.Contains("Equip/Slot2/ItemIconUIPrefab(Clone)/ItemName: label \"Iron Helm\"", worn);
		Assert.Contains("Equip/Slot3/ItemIconUIPrefab(Clone)/ItemName: label \"Iron Mail\"", worn);
		Assert.Contains("Equip/Slot4/ItemIconUIPrefab(Clone)/ItemName: label \"Iron Boots\"", worn);
		Assert.Contains("BaseInfoTab/ButtonUnequipAll: button", worn);
		// they raise his power (879 before) and stats: his HP and, in a row of its own, the 300 HP they add
		Assert.Contains("HeroInfoPopup(Clone)/PowerValue: label \"968\"", worn);
		Assert.Contains("DetailStat/Left/DetailStatPrefab(Clone)/statValue: label \"3270\"", worn);
		Assert.Contains("DetailStat/Left/DetailStatPrefab(Clone)/statValue: label \"300\"", worn);
		// all taken off (he is in the story team: the code asks first)
		string bare = LoginTests.Screen(output, 2);
		Assert.DoesNotContain("ItemName: label \"Iron Helm\"", bare);
		Assert.Contains("BaseInfoTab/ButtonRecommend: button", bare);
		// the weapon slot lists the two swords
		string swords = LoginTests.Screen(output, 3);
		Assert.Contains("ItemListGrid/EquipList_406/ItemName: label \"Silver Sword\"", swords);
		Assert.Contains("ItemListGrid/EquipList_401/ItemName: label \"Iron Sword\"", swords);
		Assert.Contains("ItemEquipPopup(Clone)/EmptyLabel: label \"No Weapon equipped.\"", swords);
		// the silver sword's attack does not suit a knight: the code asks first; then he wears it
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"This item's attack does not suit this hero. Equip it anyway?\"", LoginTests.Screen(output, 4));
		Assert.Contains("Equip/Slot1/ItemIconUIPrefab(Clone)/ItemName: label \"Silver Sword\"", LoginTests.Screen(output, 5));
		// the worn sword's info locks it and takes it off again (requests): it is listed locked
		string off = LoginTests.Screen(output, 6);
		Assert.Contains("ItemEquipPopup(Clone)/EmptyLabel: label \"No Weapon equipped.\"", off);
		Assert.Contains("ItemListGrid/EquipList_406/Lock: sprite", off);
		// the picked Iron Sword's sell asks, then sells it for 100 gold; the helmet tab switches to that slot
		string helmets = LoginTests.Screen(output, 7);
		Assert.Contains("gold: label \"120,100\"", helmets);
		Assert.Contains("ItemEquipPopup(Clone)/EmptyLabel: label \"No Helmet equipped.\"", helmets);
	}

	[Fact]
	public void OnceTheRuneLabIsBuiltAPieceGoesToAnotherHeroAsOftenADayAsTheLabsLevelAllows()
	{
		string[] runeTab = { "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap Tabs/Rune", "wait 2", "tap ButtonRunePieceChange", "wait 1" };
		string[] pick = { "tap Panel_RunePieceConversion/RunePieceTable/RunePieceGrid/RunePieceForAssemblePrefab(Clone)", "tap RandomTargetPos/RunePieceConversionTargetPrefab(Clone)", "tap ButtonConvert", "wait 1" };
		string output = RunOn("account_heroes.json", runeTab.Concat(new[] { "tap MsgPopupPanel/Button_Ok", "wait 5", "tap ObjectUIRoot/Rune", "wait 2", "tap ButtonLevelUp", "wait 2",
			"tap PurchaseButton", "wait 2", "tap Btn_Back", "wait 5" }).Concat(runeTab).Concat(pick).Concat(new[] { "tap OkCancelButton/ButtonOk", "wait 3", "screen", "tap ConfirmButton" })
			.Concat(pick).Concat(new[] { "screen" }).ToArray());

		// the rune lab at level 1 converts one grade 1 piece a day for 1,000 gold: one of Aldric's twelve attack pieces goes to another hero
		string converted = LoginTests.Screen(output, 1);
		Assert.Contains("gold: label \"119,000\"", converted);
		Assert.Contains("RunePieceGrid/RunePieceForAssemblePrefab(Clone)/RunePieceCount: label \"11\"", converted);
		Assert.Contains("GradeCount/Grade1: label \"[FF0000]0[-][FAF0E6]/1\"", converted);
		// a class target waits for lab level 3 and a hero target for level 5 (Research_RuneCSV)
		Assert.Contains("TargetSelector/EnableClassChoiceResearchLevelDisabled: label \"Rune lab Lv.3\"", converted);
		Assert.Contains("TargetSelector/EnableHeroChoiceResearchLevelDisabled: label \"Rune lab Lv.5\"", converted);
		Assert.Contains("Panel_ConversionResult/InfoText: label \"The rune piece has gone to its new hero.\"", converted);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"No more rune pieces of this grade can be converted today.\"", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void TheWornSetIsSavedAsAPresetOfTheHerosClassAndItsFreeItemsAreLoadedBackOntoTheHero()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap ButtonRecommend", "wait 2",
			"tap ButtonSavePreset", "wait 1", "tap Presets/Preset2", "tap ButtonSave", "wait 1", "tap ButtonUnequipAll", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 2",
			"tap ButtonLoadPreset", "wait 1", "tap Presets/Preset2", "wait 1", "screen", "tap ButtonLoad", "wait 2", "screen",
			"tap HeroInfoPopup(Clone)/ButtonClose", "wait 1", "tap TeamManagePanel/ButtonBack", "wait 3", "tap UI Root/accountInfoPanel", "tap Panel_AccountInfoPopup/btnMigration",
			"tap MsgPopupPanel/Button_Confirm", "wait 5", "tap UI Root/Button_Login", "wait 40", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "screen",
			"tap BaseInfoTab/Equip/Slot2", "wait 2", "tap EquippedItemPosition/ItemInfoPopupPrefab(Clone)/ButtonEnchant", "wait 1", "screen");

		// the second preset holds the iron set that Aldric took off: no other hero wears it, so it goes back on him without asking
		string preset = LoginTests.Screen(output, 1);
		Assert.Contains("HeroInfoEquipPresetPopup/Title: label \"Load a preset\"", preset);
		Assert.Contains("PresetItemIconPref(Clone)/ItemPref(Clone)/ItemName: label \"Iron Mail\"", preset);
		string loaded = LoginTests.Screen(output, 2);
		Assert.Contains("Equip/Slot3/ItemIconUIPrefab(Clone)/ItemName: label \"Iron Mail\"", loaded);
		Assert.DoesNotContain("MsgPopupPanel", loaded);
		// logged out and in again, he still wears it (the server keeps the items' ids and enchants on the hero)
		string again = LoginTests.Screen(output, 3);
		Assert.Contains("Equip/Slot3/ItemIconUIPrefab(Clone)/ItemName: label \"Iron Mail\"", again);
		Assert.Contains("HeroInfoPopup(Clone)/PowerValue: label \"968\"", again);
		Assert.DoesNotContain("ButtonRecommend", again);
		// the worn helm's enchant button opens the enchant popup
		Assert.Contains("EnchantPopup(Clone)/BaseItemName: label \"Iron Helm\"", LoginTests.Screen(output, 4));
	}

	[Fact]
	public void RunePiecesAssembleARuneItsStatIsRolledAgainAndPieceConversionLeadsToTheResearchLab()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap Tabs/Rune", "wait 2",
			"tap Slot1/RuneSlotPrefab(Clone)", "wait 1", "tap RunePieceForAssemblePrefab(Clone)", "wait 1", "tap Button_Assemble", "wait 3", "screen",
			"tap RuneAssembleResultPopup/ButtonClose", "tap Slot1/RuneSlotPrefab(Clone)", "wait 1", "tap RuneReleasePopup/ButtonChange", "wait 1",
			"tap RuneChangePopup/ButtonChange", "wait 3", "screen", "tap ButtonChangeAgain", "wait 3", "screen", "tap ButtonChangeAgain", "wait 3", "screen",
			"tap ButtonChangeAgain", "wait 3", "screen", "tap RuneChangeResultPopup/ButtonClose", "wait 1", "screen", "tap ButtonRunePieceChange", "wait 1",
			"tap MsgPopupPanel/Button_Ok", "wait 5", "scene");

		// ten of Aldric's twelve attack pieces (grade 1) and 1,000 gold make a Rune of Might (physical attack 5 to 10) in slot 1
		string assembled = LoginTests.Screen(output, 1);
		Assert.Contains("RuneAssembleResultPopup/RuneSlotPos/RuneSlotPrefab(Clone)/Name1: label \"Rune of Might\"", assembled);
		Assert.Contains("RunePieceCountUnitPrefab(Clone)/RunePieceCount: label \"2\"", assembled);
		Assert.Contains("gold: label \"119,000\"", assembled);
		Assert.Matches("RuneTabPrefab\\(Clone\\)/AttackTypeInfo: label \"Physical attack \\+([5-9]|10) \"", assembled);
		// its stat rolled again for 2,000 gold a time: the popup shows the old and the new value; the better one is kept (the next change's old value, the rune tab's)
		string changed = LoginTests.Screen(output, 2);
		Assert.Contains("gold: label \"117,000\"", changed);
		Assert.Contains("RuneChangeResultPopup/ChangedRunePos/RuneSlotPrefab(Clone)/Name1: label \"Rune of Might\"", changed);
		System.Func<string, string, int> value = (screen, pattern) => int.Parse(System.Text.RegularExpressions.Regex.Match(screen, pattern + " label \"Physical attack \\+(\\d+) \"").Groups[1].Value);
		for (int i = 2; i <= 6; i++)
		{
			string before = LoginTests.Screen(output, i - 1), after = LoginTests.Screen(output, i);
			int kept = i == 2 ? value(before, "RuneTabPrefab\\(Clone\\)/AttackTypeInfo:")
				: System.Math.Max(value(before, "PreviousRunePos/RuneSlotPrefab\\(Clone\\)/ResultStatValue:"), value(before, "ChangedRunePos/RuneSlotPrefab\\(Clone\\)/ResultStatValue:"));
			Assert.Equal(kept, value(after, i < 6 ? "PreviousRunePos/RuneSlotPrefab\\(Clone\\)/ResultStatValue:" : "RuneTabPrefab\\(Clone\\)/AttackTypeInfo:"));
		}
		// no rune research yet: the conversion asks to go to the research lab
		Assert.StartsWith("SceneResearchLab", LoginTests.Screen(output, 7));
	}

	[Fact]
	public void ARunePieceFewerThanItsGradesAssembleAmountLeavesTheAssembleButtonHidden()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/Slot1/Hero_0", "wait 2", "tap Tabs/Rune", "wait 2",
			"tap Slot1/RuneSlotPrefab(Clone)", "wait 1", "tap RunePieceForAssemblePrefab(Clone)#4", "wait 1", "screen");
		// three of Aldric's defense pieces (grade 1), ten needed: the piece shows as not enough and no assemble button is offered
		string picked = LoginTests.Screen(output, 1);
		Assert.Contains("RuneAssemblePopup/SelectedRunePiece/RunePieceCountNotEnough: label \"10\"", picked);
		Assert.DoesNotContain("RuneAssemblePopup/Button_Assemble", picked);
	}

	[Fact]
	public void TheTeamsGraphHidesTheHPBarsWhenItsCheckIsTakenOff()
	{
		string output = RunOn("account_heroes.json", "tap Menus/Team", "wait 3", "tap PVETeam/ButtonInfo", "wait 2", "tap Tabs/Tab_Graph", "wait 1", "screen",
			"tap Graph/ButtonHP", "wait 1", "screen");
		// the graph tab draws each slot's four bars; taking the HP check off empties the HP bars and leaves the others
		string before = LoginTests.Screen(output, 1), after = LoginTests.Screen(output, 2);
		Assert.Matches("GaugesHP: slider 0\\.[0-9]*[1-9]", before);
		Assert.DoesNotMatch("GaugesHP: slider 0\\.[0-9]*[1-9]", after);
		Assert.Matches("GaugesAttack: slider 0\\.[0-9]*[1-9]", after);
	}

	[Fact]
	public void TheRuneListFiltersByGradeAndTypeTogether()
	{
		// the rune inventory as the server syncs it: grade 2 attack, grade 2 defense and grade 1 attack runes
		GamePlayerRuneInventory runes = new GamePlayerRuneInventory();
		runes.ChangeRuneInfo(new A.RuneSlotInfo { Idx = 1, RuneGrade = 2, RuneType = 1 });
		runes.ChangeRuneInfo(new A.RuneSlotInfo { Idx = 2, RuneGrade = 2, RuneType = 2 });
		runes.ChangeRuneInfo(new A.RuneSlotInfo { Idx = 3, RuneGrade = 1, RuneType = 1 });
		Assert.Equal(new[] { 1 }, runes.GetRuneInfos(0, VALMEBEX.GameLogic.Items.RuneGrade.Grade02, VALMEBEX.GameLogic.Items.RuneType.Attack).Select(r => r.Idx));
	}
}
