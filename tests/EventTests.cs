/*
 * Checks EventData's time window and its doubleBonus rule. The gold bonus runs with five to six
 * days left, and an ended event reports a negative remaining time. A doubleBonus stays on only
 * until each listed product id appears in paid.
 */
using System.Linq;
using Xunit;

// B7: events run in their time window.
public class EventTests : ServerTest
{
	[Fact]
	public void EventsRunInsideTheirWindow()
	{
		SignIn();
		var events = User.myInfo.events.Values;
		EventData gold = events.First(e => e.type == EventData.EventType.goldBonus);
		EventData ended = events.First(e => e.type == EventData.EventType.doubleBonus);
		Assert.True(gold.isOnEvent());
		Assert.InRange(gold.RemainTime(), 5L * 24 * 3600 * 1000, 6L * 24 * 3600 * 1000);
		Assert.False(ended.isOnEvent());
		Assert.True(ended.RemainTime() < 0);
	}

	[Fact]
	public void DoubleBonusEndsWhenEveryProductIsPaid()
	{
		// The window is built around the shared clock, one day on either side, in yyyyMMddHHmmss
		// form.
		string window = "\"startTime\": \"" + Timef.time.AddDays(-1).ToString("yyyyMMddHHmmss") + "\", \"endTime\": \"" + Timef.time.AddDays(1).ToString("yyyyMMddHHmmss") + "\"";
		Assert.True(new EventData(JSONObject.Parse("{\"type\": \"doubleBonus\", \"datas\": [7, 8], \"paid\": [7], " + window + "}")).isOnEvent());
		Assert.False(new EventData(JSONObject.Parse("{\"type\": \"doubleBonus\", \"datas\": [7, 8], \"paid\": [8, 7], " + window + "}")).isOnEvent());
	}
}
