using UnityEngine;
using Xunit;

// E4 tactics and rune gacha, F3 birthday, D3 speed and auto-retry buttons.
public class LobbyTests : ServerTest
{
	[Fact]
	public void TacticLevelUpTakesTheGoldOfItsLevel()
	{
		SignIn();
		Wealth wealth = User.myInfo.wealth;
		Assert.True(Wait(cb => Tactic.TacticLevelUp(TacticsObjectData.TacticsType.BaseCampHP, cb)).GetBoolean("success"));
		Assert.Equal(3200, wealth.gold);
		Assert.True(Wait(cb => Tactic.TacticLevelUp(TacticsObjectData.TacticsType.BaseCampHP, cb)).GetBoolean("success"));
		Assert.Equal(2600, wealth.gold); // the next level costs 600
	}

	[Fact]
	public void DrawRunePaysTheChipAndGivesARune()
	{
		SignIn();
		User.UserInfo me = User.myInfo;
		int runes = me.hasRunes.Count;
		Assert.True(Wait(cb => Rune.DrawRune(1, true, cb)).GetBoolean("invalidEvent")); // no rate-up event runs
		Assert.Equal(50, me.wealth.stone);

		JSONObject reply = Wait(cb => Rune.DrawRune(1, false, cb)); // 30 stones
		int runeId = reply.GetJSONList("takeRunes")[0].GetInt("runeId");
		Assert.Equal(20, me.wealth.stone);
		Assert.Equal(runes + 1, me.hasRunes.Count);
		Assert.Contains(me.hasRunes.Values, r => r.runeId == runeId);
	}

	[Fact]
	public void BirthdayIsKeptOnlyWhenItIsADate()
	{
		SignIn();
		Assert.False(Wait(cb => User.SetBirthday(19900231, cb)).GetBoolean("success"));
		Assert.True(Wait(cb => User.SetBirthday(19901231, cb)).GetBoolean("success"));
	}

	[Fact]
	public void SpeedButtonCyclesThroughTheSpeedsTheClearedStageOpens()
	{
		SignIn(); // stage 12 cleared: up to speed 5
		PlayerPrefsManager.GameSpeed = 1;
		GameObject go = new GameObject("speed");
		go.SetActive(false);
		SpeedSettingButton button = go.AddComponent<SpeedSettingButton>();
		button.valueSprite = Make<UISprite>();
		go.SetActive(true);
		string shown = button.valueSprite.spriteName;
		for (int i = 0; i < 4; i++)
		{
			button.OnClickButton();
			shown += " " + button.valueSprite.spriteName;
		}
		Assert.Equal("play_x10 play_x20 play_x30 play_x50 play_x10", shown);
	}

	[Fact]
	public void AutoRetryPressesStartAfterTheWaitUnlessStopped()
	{
		PlayerPrefsManager.IsAutoRetry = false;
		AutoRetryButton button = Make<AutoRetryButton>();
		button.autoButton = Make<UISprite>().gameObject.AddComponent<UIButton>();
		button.gameReadyUI = Make<GameReadyUI>();
		button.gameReadyUI.startButton = Make<UIButton>();
		int started = 0;
		button.gameReadyUI.startButton.onClick.Add(new EventDelegate(() => started++));

		button.OnClickButton(); // on
		Engine.Run(3.1f);
		Assert.Equal(1, started);
		button.OnClickButton(); // off
		button.OnClickButton(); // on
		Engine.Run(1f);
		button.OnClickButton(); // off
		Engine.Run(3f);
		Assert.Equal(1, started);
	}
}
