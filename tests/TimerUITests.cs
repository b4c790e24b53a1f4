/*
 * Builds TimerUI, TimeMission and TowerMissionUI on bare objects, with their labels attached by
 * hand, and checks the text they write. MakeTimer wires the four labels of a timer, and Shown
 * joins them with colons to compare against.
 */
using UnityEngine;
using Xunit;

// A3: timers and counters on screen.
public class TimerUITests : EngineTest
{
	TimerUI MakeTimer()
	{
		TimerUI timer = Make<TimerUI>();
		timer.hourLabel = Make<UILabel>("h");
		timer.minuteLabel = Make<UILabel>("m");
		timer.secondLabel = Make<UILabel>("s");
		timer.msLabel = Make<UILabel>("cs");
		return timer;
	}

	static string Shown(TimerUI t)
	{
		return t.hourLabel.text + ":" + t.minuteLabel.text + ":" + t.secondLabel.text + ":" + t.msLabel.text;
	}

	[Fact]
	public void TimerShowsHoursMinutesSecondsHundredths()
	{
		TimerUI timer = MakeTimer();
		// 3725.5 s is 1 h (3600) + 2 min (120) + 5 s + 0.5 s, shown as 01:02:05:50, each part with
		// two digits.
		timer.setTimerUI(3725.5f);
		Assert.Equal("01:02:05:50", Shown(timer));
	}

	[Fact]
	public void ChangeTimerCountsUpOverItsAnimationTime()
	{
		TimerUI timer = MakeTimer();
		timer.ChangeTimer(10f, 1f);
		// A second call with the value already reached changes nothing and only redraws.
		Engine.Step(0.1f); // the first frame only starts the count
		Assert.Equal(0f, timer.CurrentValue);
		Engine.Step(0.4f);
		Assert.Equal(5f, timer.CurrentValue, 3);
		Engine.Run(1f);
		Assert.Equal("00:00:10:00", Shown(timer));
		Assert.False(timer.IsPlaying);

		// The same target again only redraws.
		timer.ChangeTimer(10f, 1f);
		// IsChangeValue stays false, so no new count starts.
		Assert.False(timer.IsChangeValue);
	}

	[Fact]
	public void MissionTimeTurnsRedAtTenSeconds()
	{
		TimeMission mission = Make<TimeMission>();
		mission.descLabel = mission.GetComponent<UILabel>();
		mission.SetTimeCount(75);
		Assert.Equal("1:15", mission.descLabel.text);
		mission.SetTimeCount(10);
		// 75 s reads as 1:15 with unpadded minutes. At 10 s the text is wrapped in NGUI colour
		// tags, [f2040e] up to [-].
		Assert.Equal("[f2040e]0:10[-]", mission.descLabel.text);
	}

	[Fact]
	public void TowerMissionShowsCapturedOverMax()
	{
		TowerMissionUI tower = Make<TowerMissionUI>();
		tower.descLabel = tower.GetComponent<UILabel>();
		tower.SetMaxTowerCount(5);
		tower.SetTowerCaptureCount(3);
		// Only the captured count is coloured; the max follows the slash plain.
		Assert.Equal("[05d3ae]3[-]/5", tower.descLabel.text);
	}
}
