using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// B4: equip slots on the server, items kept on this device (buying a slot: MyTeamTests).
public class EquipSlotTests : ServerTest
{
	[Fact]
	public void EquipUnitChangesTheTeamOnTheServer()
	{
		SignIn();
		EquipSlot slots = User.myInfo.equipSlot;
		Unit free = User.myInfo.hasUnits.Values.First(u => u.unitID < 4000 && !slots.CheckSameUnitEquip(u));
		int empty = System.Array.FindIndex(slots.unitSlots, u => u == null);

		Assert.True(Wait(cb => EquipSlot.EquipUnit(new List<int> { empty }, new List<Unit> { free }, cb)).GetBoolean("success"));
		Assert.Same(free, slots.unitSlots[empty]); // the slot holds the player's own unit

		JSONObject reply = Wait(cb => EquipSlot.EquipUnit(new List<int> { slots.slotNumber }, new List<Unit> { free }, cb));
		Assert.False(reply.GetBoolean("success")); // past the open slots
	}

	[Fact]
	public void EquippedItemsAreKeptOnThisDevice()
	{
		SignIn();
		Item item = User.myInfo.hasItems[6];
		User.myInfo.equipSlot.EquipItem(1, item);
		Assert.Equal(6, PlayerPrefsManager.GetEquipItemId(1));

		SignIn(); // another start on this device
		Assert.Same(User.myInfo.hasItems[6], User.myInfo.equipSlot.itemSlots[1]);
		User.myInfo.equipSlot.EquipItem(1, null);
	}
}
