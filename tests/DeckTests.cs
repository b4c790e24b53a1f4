using Xunit;

// B8: the PVP deck, its cost and validity checks, its three teams, and ChangeSlots on the server.
public class DeckTests : ServerTest
{
	static void Send(PVPSlot deck)
	{
		Assert.True(Wait(cb => deck.ChangeSlots(deck.currentEquipSlot, cb)).GetBoolean("success"));
	}

	[Fact]
	public void ChangeSlotsSavesTheTeamAndTheReplyUpdatesTheDeck()
	{
		SignIn();
		PVPSlot deck = User.myInfo.pvpSlot;
		Unit sniper = User.myInfo.hasUnits[103], shield = User.myInfo.hasUnits[102];
		deck.UpdateSlot(sniper, 15);
		deck.RemoveSlot(shield);
		Assert.True(deck.isEquip(shield)); // only the local team has changed

		Send(deck);
		Assert.Same(deck, User.myInfo.pvpSlot);
		Assert.Equal(15f, deck.Slots[sniper].appearTime);
		Assert.False(deck.isEquip(shield));
		Assert.True(deck.isEquip(User.myInfo.hasSummons[105])); // the summon stays
	}

	[Fact]
	public void TeamOverItsCostOrWithoutAUnitIsRefused()
	{
		SignIn();
		PVPSlot deck = User.myInfo.pvpSlot; // 8 of the first window's 10 before 30 s
		Unit medic = User.myInfo.hasUnits[104];
		deck.UpdateSlot(medic, 25);
		Assert.False(deck.LocalDataCostCheck());
		deck.UpdateSlot(medic, 35); // the next window
		Assert.True(deck.LocalDataCostCheck());
		Assert.True(deck.LocalDataValidCheck());

		foreach (int id in new[] { 101, 102, 104 })
			deck.RemoveSlot(User.myInfo.hasUnits[id]);
		Assert.False(deck.LocalDataValidCheck()); // an item and a summon only
	}

	[Fact]
	public void ThreeTeamsAreKeptOnThisDevice()
	{
		SignIn();
		PVPSlot deck = User.myInfo.pvpSlot;
		Unit medic = User.myInfo.hasUnits[104];
		deck.SelectTeam(2);
		Assert.Empty(deck.currentEquipSlot);
		deck.UpdateSlot(medic, 0);
		Send(deck);
		deck.SaveData();

		deck.SelectTeam(0);
		Send(deck); // the first team back on the server
		deck.LoadData(); // as on the next start
		Assert.Equal(4, deck.currentEquipSlot.Count);
		Assert.Empty(deck.GetEquipSlot(1));
		Assert.Equal(3, deck.CheckEquip(medic)); // only in the third team
	}

	[Fact]
	public void OneTeamIsReadAgainInItsPlace()
	{
		SignIn();
		PVPSlot deck = User.myInfo.pvpSlot;
		Unit medic = User.myInfo.hasUnits[104];
		deck.SelectTeam(2);
		deck.UpdateSlot(medic, 0); // not saved
		deck.SelectTeam(0);
		deck.UpdateSlot(medic, 35);

		deck.LoadData(2);
		Assert.Empty(deck.GetEquipSlot(2));
		Assert.Equal(5, deck.currentEquipSlot.Count); // the first team's change stays
		Assert.Empty(deck.GetEquipSlot(1));
	}

	[Fact]
	public void AnEntryTheUserDoesNotOwnIsSkipped()
	{
		SignIn();
		PVPSlot deck = new PVPSlot(JSONObject.Parse("{\"id\": 1, \"slotInfos\": [{\"slotType\": 0, \"slot\": {\"id\": 999}}, {\"slotType\": 0, \"slot\": {\"id\": 101}}]}"), User.myInfo);
		Assert.Single(deck.Slots);
		Assert.True(deck.isEquip(User.myInfo.hasUnits[101]));
	}

	[Fact]
	public void AFractionalTimeIsKeptUnderACommaLocale()
	{
		SignIn();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			PVPSlot deck = User.myInfo.pvpSlot;
			Unit medic = User.myInfo.hasUnits[104];
			deck.UpdateSlot(medic, 12.5f); // the first team, not sent
			deck.SelectTeam(1);
			deck.SaveData();
			deck.LoadData(); // as on the next start
			Assert.Equal(12.5f, deck.GetEquipSlot(0)[medic].appearTime);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void EachEntryIsChargedToTheWindowOfItsTime()
	{
		SignIn();
		PVPSlot deck = User.myInfo.pvpSlot; // 4 before 30 s once the others go after 60 s
		Entity[] late = { User.myInfo.hasItems[2], User.myInfo.hasUnits[102], User.myInfo.hasUnits[103], User.myInfo.hasUnits[104],
			User.myInfo.hasItems[1], User.myInfo.hasItems[3], User.myInfo.hasItems[4], User.myInfo.hasItems[5] };
		for (int i = 0; i < late.Length; i++)
			deck.UpdateSlot(late[i], 60 + i); // 22 of the third window's 20
		Send(deck);
		Assert.False(deck.CostCheck());
	}
}
