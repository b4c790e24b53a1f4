/*
 * Drives the My Team screen only through UI messages sent to UIMessageManager, against a newly
 * signed-in seed player, and reads the results from MyTeam.Instance, the player's units and the
 * lobby labels. The tests sell a unit, feed a free sub unit into a level-up, fuse two drawn units
 * and buy an equipment slot. Each waits with Engine.RunUntil for the server's reply to land. The
 * constructor empties the static popup stack before each test, so windows left by an earlier test
 * are not found by the popup lookups here.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// E3: the My Team screen through its UI messages.
public class MyTeamTests : ServerTest
{
	public MyTeamTests() { EarthKeeperPopupUI.popupStack.Clear(); }

	/// <summary>
	/// Takes params so a test can pass one unit or several arguments without building the object
	/// array by hand.
	/// </summary>
	static void Send(UIMessageID id, params object[] param) { UIMessageManager.SendUIMessage(id, param); }

	[Fact]
	public void SellingThePickedUnitPaysGoldAndClearsThePick()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		User.UserInfo me = User.myInfo;
		Send(UIMessageID.ShowMyTeamUI, me.hasUnits[104]);
		MyTeam team = MyTeam.Instance;
		Assert.Equal(MyTeam.MyTeamUIState.Mix, team.currentState);
		Send(UIMessageID.MyTeamAddSellUnit, me.hasUnits[104]);
		Assert.Equal("1", team.unitSellWindow.countLabel.text);

		Send(UIMessageID.SellUnitItem, me.hasUnits[104]); // grade 2, level 2
		// The sale is paid when the reply lands, so frames run until the gold label shows the new
		// total.
		Assert.True(Engine.RunUntil(() => lobby.goldLabel.text == "3900"));
		Assert.Null(team.mainSelectUnit);
		Assert.False(me.hasUnits.ContainsKey(104));
		// Two rows follow from ceil(4 / 3) = 2 once unit 104 is gone.
		Assert.Equal(2, team.unitGrid.items.Count); // 4 units, 3 a row

		Send(UIMessageID.SellUnitItem, me.hasUnits[101]); // in the team
		// A unit in the team is refused with a message instead of being sold, so the test waits
		// for the popup and then checks that 101 is still held.
		Assert.True(Engine.RunUntil(() => ShownMessage() != null));
		Assert.True(me.hasUnits.ContainsKey(101));
	}

	[Fact]
	public void LevelUpFeedsAFreeSubUnitAndStaysInLevelUp()
	{
		SignIn();
		OpenLobby();
		User.UserInfo me = User.myInfo;
		Unit unit = me.hasUnits[101]; // grade 1, level 5, exp 40
		Send(UIMessageID.ShowMyTeamUI, unit);
		Send(UIMessageID.MyRoomChangeSubSlot, me.hasUnits[102]); // in the team: refused
		// The refused pick leaves subSelectUnit null, so the next message makes unit 104, which is
		// not in the team, the sub unit.
		Assert.Null(MyTeam.Instance.subSelectUnit);
		Send(UIMessageID.MyRoomChangeSubSlot, me.hasUnits[104]);

		Send(UIMessageID.StartLevelUP, unit, MyTeam.Instance.subSelectUnit); // 400 exp, 250 of it to level 6
		Assert.True(Engine.RunUntil(() => MyTeam.Instance.currentState == MyTeam.MyTeamUIState.LevelUP));
		// Worked through: 40 exp plus 400 is 440; 250 of it reaches level 6, leaving 440 - 250 =
		// 190.
		Assert.Equal(new[] { 6, 190 }, new[] { unit.level, unit.exp });
		Assert.False(me.hasUnits.ContainsKey(104));
		Assert.Equal("1 Lv.6", EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.StatusPopup).descCenterLabel.text);

		// This unit is built in the test, not taken from the player, only to draw the max-grade
		// refusal; the picked main unit must not change.
		Send(UIMessageID.MyRoomChangeMainSlot, new Unit(1, 1, 60, 0, 6)); // grade 6 at its top level
		Assert.Equal(LangPack.Get("EquipUnitMaxGrade"), ShownMessage());
		Assert.Same(unit, MyTeam.Instance.mainSelectUnit);
	}

	[Fact]
	public void DrawnUnitsFuseIntoOneOfTheNextGrade()
	{
		SignIn();
		OpenLobby();
		User.UserInfo me = User.myInfo;
		Unit[] drawn = new Unit[2];
		for (int i = 0; i < 2; i++)
		{
			int count = me.hasUnits.Count;
			// The draw asks for confirmation first, so OK on the yes/no popup is what sends the
			// purchase.
			Send(UIMessageID.BuyChip, 3); // 100 friend points: unit 1 or 2, grade 1
			EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.YesNoPopup).OnClickOK();
			Assert.True(Engine.RunUntil(() => me.hasUnits.Count > count));
			// The unit with the largest id is taken as the one just drawn.
			drawn[i] = me.hasUnits[me.hasUnits.Keys.Max()];
		}
		Send(UIMessageID.ShowMyTeamUI, drawn[0]);
		Send(UIMessageID.StartFusion, drawn[0], drawn[1]);
		// Both units are used up by the fusion; the test waits for the first to leave, then takes
		// the highest id as the fused unit.
		Assert.True(Engine.RunUntil(() => !me.hasUnits.ContainsKey(drawn[0].id)));
		Unit fused = me.hasUnits[me.hasUnits.Keys.Max()];
		Assert.Equal(2, fused.GetGrade());
		Assert.False(me.hasUnits.ContainsKey(drawn[1].id));
		Assert.Equal(MyTeam.MyTeamUIState.Select, MyTeam.Instance.currentState);
	}

	[Fact]
	public void BoughtSlotTakesAUnitAndAnEquippedUnitMovedIsSwapped()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		User.UserInfo me = User.myInfo;
		EquipSlot slots = me.equipSlot;
		// Before buying there are five slots, 0 to 4, so index 5 is locked and the change is
		// refused with the SlotBlock message.
		Send(UIMessageID.ChangeEquipSlot, 5, me.hasUnits[104], -1, null);
		Assert.Equal(LangPack.Get("SlotBlock"), ShownMessage());

		Send(UIMessageID.BuySlot); // 50 stones
		// The purchase leaves the stone label at 0, which is why the second purchase below cannot
		// be paid.
		Assert.True(Engine.RunUntil(() => slots.slotNumber == 6 && lobby.stoneLabel.text == "0"));
		Send(UIMessageID.BuySlot); // too few stones: the shop is offered instead
		Assert.Equal(LangPack.Get("Shortagestone_GotoShop"), EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.YesNoPopup).descCenterLabel.text);
		Send(UIMessageID.ChangeEquipSlot, 5, me.hasUnits[104], -1, null);
		Assert.True(Engine.RunUntil(() => slots.unitSlots[5] == me.hasUnits[104]));

		// Moving an equipped unit into a filled slot swaps them: 101 leaves slot 0 and the unit
		// that was in slot 5 takes its place.
		Send(UIMessageID.ChangeEquipSlot, 5, me.hasUnits[101], -1, null); // 101 is in slot 0
		Assert.True(Engine.RunUntil(() => slots.unitSlots[5] == me.hasUnits[101]));
		Assert.Same(me.hasUnits[104], slots.unitSlots[0]);
	}
}
