using System.Linq;
using Xunit;

// B5: mission progress from the records, claiming a reward once (the list rows: MissionListTests).
public class MissionTests : ServerTest
{
	[Fact]
	public void ReachedMissionClearsAndIsClaimedOnce()
	{
		SignIn();
		User.UserInfo me = User.myInfo;
		Mission played = me.missions.Values.First(m => m.type == Mission.MissionType.playCount);
		Mission lost = me.missions.Values.First(m => m.type == Mission.MissionType.loseCount);

		var cleared = me.GetClearMissions();
		Assert.Equal(new[] { played, lost }, cleared); // 12 plays of 10, 4 losses of 3; the daily wins are short, the captures claimed
		Assert.True(played.clear);
		Assert.Empty(me.GetClearMissions()); // only newly cleared ones are returned

		int units = me.hasUnits.Count;
		Assert.True(Wait(cb => Mission.AsseptReward(lost, cb)).GetBoolean("success"));
		Assert.True(lost.acceptReward);
		Assert.Equal(units + 1, me.hasUnits.Count); // a unit reward reaches the player's units

		Assert.False(Wait(cb => Mission.AsseptReward(lost, cb)).GetBoolean("success"));
		Assert.Equal("mission reward already taken", ShownMessage());
		Assert.Equal(units + 1, me.hasUnits.Count);
	}

	[Fact]
	public void UnreachedMissionIsRefused()
	{
		SignIn();
		Mission wins = User.myInfo.missions.Values.First(m => m.type == Mission.MissionType.winCount);
		Assert.False(Wait(cb => Mission.AsseptReward(wins, cb)).GetBoolean("success"));
		Assert.False(wins.acceptReward);
	}
}
