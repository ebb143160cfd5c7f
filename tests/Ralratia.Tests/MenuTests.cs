using System.Linq;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class MenuTests
{
	// The skill tree tab as a player uses it: the Knight's skill set (picked by the class name), skill 1 selected, its
	// enchant button, then the enchant popup's button with the level's gold: the first level's roll always succeeds
	// (SkillEnchantData), so when the effect's clip ends the gold falls by its price and the level rises; the next level's
	// price is not covered.
	[Fact]
	public void SkillTreeEnchantsASkillWithGold()
	{
		using var device = new TempDevice();
		ToTab("SkillTree");
		int exceptions = Player.Exceptions;   // (the Main tab's, without the server's first answer)
		MyInfo.instance.Gold = 500;
		Shell.Run("send SkillTree SelSkill_1");
		Shell.Run("send SkillTree SelSkill_1");
		Shell.Run("send SkillTree EnchantButton");
		Shell.Frames(1);
		Shell.Run("touch Popup_Enchant_Prefab(Clone)/Button_Enchant");
		Shell.Frames(60);
		Assert.Equal(0u, MyInfo.instance.Gold);
		Assert.Equal(1, MyInfo.instance.GetPartyCharacter(0).GetSkill(1).SkillEnchant);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The inventory tab: a +1 Knight weapon in the bag (its icon names the Knight and the weapon slot), selected and equipped
	// by the slot's button, which puts the worn one in the bag; then the worn one dragged from the bag onto the weapon slot.
	[Fact]
	public void InventoryEquipsByButtonAndByDrag()
	{
		using var device = new TempDevice();
		device.StartServer();
		ToTab("Inventory", my =>
		{
			var weapon = (EquipItem)ItemManager.instance.GetItem(1121).Copy();
			weapon.EnchantLV = 1;
			my.AddItem(weapon);
			for (int i = 1; i < 10; i++) my.AddItem(ItemManager.instance.GetItem(1121).Copy());   // a full weapon bag
			my.AddItem(ItemManager.instance.GetItem(122).Copy());   // a Silver Box, its key not owned
		}, name: "hero1");
		int exceptions = Player.Exceptions;
		Character knight = MyInfo.instance.GetPartyCharacter(0);
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory EquipButton");
		Assert.Equal(1, knight.GetSlotItem(ItemSlotType.Weapon).EnchantLV);
		Shell.Frames(30);
		Shell.Run("drag Inven_Slot_1 Equip_Slot_3");
		Assert.Equal(0, knight.GetSlotItem(ItemSlotType.Weapon).EnchantLV);

		// The box's key button with the weapon bag full: that bag bought (the Tutorial's cash), the box tab's one page has no next button.
		var inventory = (Inventory)UnityEngine.Object.FindObjectOfType(typeof(Inventory));
		Assert.Null(Request(NetworkProcess.Tutorial));
		Shell.Run("send Inventory BoxButton");
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory KeyButton");
		Yes();
		RunUntil(() => MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Weapon) == 2 && Idle());
		Assert.False(inventory.Button_Next_Bag.controlIsEnabled, "the box tab's next page button");

		// The key bought for cash: while its request is open, a touch on the empty slot beside the box leaves the box selected.
		Shell.Run("send Inventory Inven_Slot_1");
		Shell.Run("send Inventory KeyButton");
		Yes();
		Shell.Frames(1);
		Shell.Run("touch Inven_Slot_2");
		Assert.True(inventory.Slotselect.active, "the box's selection");
		RunUntil(Idle);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The party tab: a touch on a side hero of the carousel brings it to the centre, a touch on the centred one (in the party)
	// opens its party panel, whose release takes it out of the party.
	[Fact]
	public void PartyReleasesAHeroChosenOnTheCarousel()
	{
		using var device = new TempDevice();
		ToTab("Party");
		int exceptions = Player.Exceptions;
		Shell.Run("touch Character/Saint");
		Shell.Frames(30);
		Shell.Run("touch Character/Saint");
		Shell.Run("send Party ReleaseButton");
		Assert.Equal(1, MyInfo.instance.PartyCount);
		Assert.True(MyInfo.instance.GetPartyIndexFromID(ClassType.Saint) < 0);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The Main tab as a new account enters it from its slot's Opening: its requests follow one another as SetMenu and its
	// popups chain them: the server's tickets (GetTicket) go into the bag, the day reward (DayRewardV2) adds its gold, the
	// class data (PutClassData) and statistics follow. The play-info button sends the statistics to be shown; a second
	// press before the server's next time gets the game's notice instead of a request.
	[Fact]
	public void MainTabTakesTicketsAndDayRewardAndLimitsPlayInfo()
	{
		using var device = new TempDevice();
		device.StartServer();
		ToSlot("hero1");
		Utils.LoadLevelAsync("Main");
		RunUntil("Menu");
		int exceptions = Player.Exceptions;

		RunUntil(() => MyInfo.instance.GetBundleCount(200) == 3);
		Yes();
		RunUntil(() => MyInfo.instance.Gold == 500);
		Yes();
		RunUntil(() => PlayerPrefs.GetInt("Statistics") == 1 && Idle());
		Assert.Single(device.ServerUser("hero1").GetProperty("Classes").EnumerateObject());

		Shell.Run("send Main PlayInfoButton");
		RunUntil(() => MyInfo.instance.NextStatisInfoTime_2 > 0 && Idle());
		Yes();
		Shell.Run("send Main PlayInfoButton");
		Assert.True(Idle());
		Assert.StartsWith(Color.black + StringManager.instance.GetString(StringNum.Fail_Reg_UserInfo).Split('{')[0], Popup());
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The shop's goods for gold (the Etc tab): a touch on a slot selects its item, a second touch buys it (BuyButton), and
	// the buy popup's yes puts it in the bag and takes its price. With the gold spent, the next touch on the selected slot
	// gets the game's "not enough gold" popup and buys nothing.
	[Fact]
	public void ShopSellsAnItemForGold()
	{
		using var device = new TempDevice();
		ToTab("Shop", my =>
		{
			foreach (var slot in new[] { ItemSlotType.Accessary1, ItemSlotType.Accessary2 })   // two Normal level-0 rings on the Knight
				my.GetPartyCharacter(0).ChangeSlotItem(slot, (EquipItem)ItemManager.instance.GetItem(9010).Copy());
		});
		int exceptions = Player.Exceptions;
		// A touch on the accessory tab's first ring (Rare, level 0) shows the up arrow for the Knight, who wears two Normal ones.
		Shell.Run("send Shop AccessaryButton");
		Shell.Run("touch ShopSlots0");
		Assert.True(((Shop)UnityEngine.Object.FindObjectOfType(typeof(Shop))).UpArrows[0].active, "the Knight's up arrow");

		Shell.Run("send Shop EtcButton");
		Item item = ShopManager.instance.GetItem(0, ShopManager.ShopCatagory.Etc)[0];
		int had = MyInfo.instance.GetBundleCount(item.ItemID);
		MyInfo.instance.Gold = (uint)item.GoldPrice;

		Shell.Run("touch ShopSlots0");
		Shell.Run("touch ShopSlots0");
		Yes();
		Shell.Frames(1);
		int bought = MyInfo.instance.GetBundleCount(item.ItemID);
		Assert.True(bought > had);
		Assert.Equal(0u, MyInfo.instance.Gold);

		// A magic stone's purchase is counted once in the statistics that the server is sent.
		Item stone = ShopManager.instance.GetItem(0, ShopManager.ShopCatagory.Etc)[2];
		short counted = StatisticsInfo.instance.Buy_Gold_Items[stone.Catagory][stone.ItemID];
		MyInfo.instance.Gold = (uint)stone.GoldPrice;
		Shell.Run("touch ShopSlots2");
		Shell.Run("touch ShopSlots2");
		Yes();
		Shell.Frames(1);
		Assert.Equal(0u, MyInfo.instance.Gold);
		Assert.Equal(counted + 1, StatisticsInfo.instance.Buy_Gold_Items[stone.Catagory][stone.ItemID]);
		Shell.Run("touch ShopSlots0");

		Shell.Run("touch ShopSlots0");
		Assert.StartsWith(Color.black + string.Format(StringManager.instance.GetString(StringNum.Deficit), StringManager.instance.GetString(StringNum.Gold)), Popup());
		No();
		Shell.Frames(1);
		Assert.Equal(bought, MyInfo.instance.GetBundleCount(item.ItemID));
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The cash purchase popup of the menu's currency bar (Popup_IAP): it stops the game's time and lists the server's
	// cash products (GetBuyItemListGB); the first one's buy, confirmed, goes to the store, whose answer (unpaid) reaches
	// the popup: the game's failure shows and no cash is given. The popup's cancel brings the time back and closes it.
	[Fact]
	public void CashPurchaseIsRefusedByTheStore()
	{
		using var device = new TempDevice();
		device.StartServer();
		ToTab("Shop", name: "hero1");
		int exceptions = Player.Exceptions;
		float timeScale = Time.timeScale;
		var bar = GameObject.Find("Gold&Cash").GetComponentInChildren<GoldCash>();

		Shell.Run("send GoldCash CashButton");
		var iap = bar.IAPPopup.GetComponentInChildren<Popup_IAP>();
		Assert.Equal(0f, Time.timeScale);
		RunUntil(() => iap.Money_Text.Text != "" && Idle());
		Shell.Run("send Popup_IAP Slot_Button_1");
		Yes();
		RunUntil(() => Popup() == Color.black + StringManager.instance.GetString(StringNum.Fail_Buy_Item), 10);
		Yes();
		Shell.Run("send Popup_IAP CancelButton");
		Shell.Frames(1);
		Assert.Null(bar.IAPPopup);
		Assert.Equal(timeScale, Time.timeScale);
		Assert.Equal(0u, MyInfo.instance.Cash);
		Assert.Equal(0, device.ServerUser("hero1").GetProperty("Cash").GetInt32());
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// The stage map tab on a carrier's build (SKT, an Android phone whose back key opens the exit popup here), with the
	// reward-box and Etc bags full and a friend in the party, who costs a ticket that the player does not own.
	[Fact]
	public void StageMapOffersTicketsAndLeavesByTheExitPopup()
	{
		using var device = new TempDevice();
		ToTab("SelectStage", my =>
		{
			NetworkManager.instance._connectInfo = new ConnectInfo();   // the server's answer to the connection (no mail)
			Settings.instance._vendor = Vendor.SKT;
			while (!my.IsFullBackpack(MyInfo.InventoryType.RewardBox)) my.AddItem(ItemManager.instance.GetItem(121).Copy());
			while (!my.IsFullBackpack(MyInfo.InventoryType.Etc)) my.AddItem(ItemManager.instance.GetItem(501).Copy());
			Character friend = CharacterManager.instance.GetCharacter(ClassType.Saint);
			friend.Friend = true;
			my.AddFriend(friend);
		});
		int exceptions = Player.Exceptions;

		// The player declines the entry's full-bag prompt, taps stage 1 and buys tickets: the prompt must offer the Etc bag.
		No();
		Shell.Frames(1);
		Shell.Run("touch StageSlots0");
		Yes();
		Shell.Frames(1);
		string etc = StringManager.instance.GetString(StringNum.Weapon + (int)MyInfo.InventoryType.Etc);
		Assert.Contains(string.Format(StringManager.instance.GetString(StringNum.InvenFull_Play), etc), Popup());
		No();
		Shell.Frames(1);

		// The player confirms the back key's exit popup, then presses back on the Main tab: no stage map popup may return.
		Shell.Run("key Escape");
		Yes();
		Shell.Frames(1);
		Assert.Equal(0, PlayerPrefs.GetInt("SelectMenu"));
		Shell.Run("key Escape");
		Assert.Null(Popup());
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// Through DataLoading to GameStart (with a name, this phone's account on the server, and its answer), then with the
	// first slot (new, with what the test puts in it) to the Menu with this tab chosen (Loading's way).
	static void ToTab(string tab, System.Action<MyInfo> slot = null, string name = null)
	{
		ToGameStart(name);
		Shell.Frames(1);
		MyInfo.instance.SlotNum = 1;   // a new slot, as Loading opens it
		slot?.Invoke(MyInfo.instance);
		Utils.LoadLevelAsync(tab);
		RunUntil(() => Shell.Levels.Count >= 7, 100);
		Shell.Frames(2);
	}
}
