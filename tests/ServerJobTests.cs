using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// D2, D5, E2: stages and PVP matches on the server stand-in.
public class ServerJobTests : ServerTest
{
	/// <summary>Signs in with no world stage cleared (the seed player has cleared more than the table holds).</summary>
	static void SignInNew()
	{
		SignIn();
		server.store.players[User.myInfo.id]["stage"] = new JsonObject { ["clearStageId"] = 0, ["currentStageId"] = 1 };
	}

	static bool Ok(System.Action<JSON.CallbackJSON> request) { return Wait(request).GetBoolean("success"); }

	static JSONObject Reload() { return Wait(cb => User.RequestEntity("user", -1, new object[] { "*" }, null, cb)); }

	[Fact]
	public void GameStartTakesAStarForAnOpenStageOnly()
	{
		SignInNew();
		Stage.SelectStage(StageTable.stageDataList[2]);
		Assert.False(Ok(User.GameStart)); // stage 1 is not cleared
		Stage.SelectStage(StageTable.stageDataList[1]);
		for (int i = 0; i < 5; i++)
			Assert.True(Ok(User.GameStart));
		Assert.False(Ok(User.GameStart)); // no star left
		Reload();
		Assert.Equal(0, User.myInfo.wealth.star);
	}

	[Fact]
	public void WonGameGivesTheRewardsAndClearsTheStage()
	{
		SignInNew();
		User.UserInfo me = User.myInfo;
		Stage.SelectStage(StageTable.stageDataList[1]);
		Assert.True(Ok(User.GameStart));
		JSONObject reply = Wait(cb => User.GameEnd(true, 2, new[] { 1 }, false, 60000, cb));
		int unitId = reply.GetJSONList("takeUnit")[0].GetInt("id");
		int drewGold = reply.GetJSONObject("drew").GetString("type") == "gold" ? reply.GetJSONObject("drew").GetInt("id") : 0;
		Reload();
		Assert.Equal(3600 + drewGold, me.wealth.gold); // 100 reward money and the gold drawn
		Assert.Equal(1, me.hasUnits[unitId].unitID);
		Assert.Equal(2, me.hasItems[1].hasCount);
		Assert.Equal(new[] { 1, 2 }, new[] { me.stage.clearStageId, me.stage.currentStageId });
		Assert.Equal(new[] { 13, 9, 22, 5500 + drewGold }, new[] { "playCount", "winCount", "captureCount", "obtainGold" }.Select(k => me.userRecord.Count(k, Record.RecordType.total)));
	}

	[Fact]
	public void PvpMatchTakesATicketAndAWinScores()
	{
		SignIn();
		Assert.False(Ok(cb => User.PVPStart(12345, cb))); // no such user
		Assert.True(Ok(cb => User.PVPStart(9001, cb)));
		Assert.True(Ok(cb => User.PVPEnd(StageManager.StageResult.Win, 9001, 1, cb)));
		Assert.Equal(1220, Reload().GetJSONObject("entities").GetJSONObject("user").GetInt("pvpScore"));
		Assert.Equal(310, User.myInfo.wealth.pvpShopPoint);
		for (int i = 0; i < 4; i++)
			Assert.True(Ok(cb => User.PVPStart(9002, cb)));
		Assert.False(Ok(cb => User.PVPStart(9002, cb))); // no ticket left
		Reload();
		Assert.Equal(0, User.myInfo.wealth.pvpTicket);
	}
}
