/*
 * Runs Wealth requests against the test server after signing in, except the stamina test, which
 * builds a Wealth straight from JSON. Wait sends a request and returns its reply, and the tests
 * then read its "success" flag and the client's wealth fields. The receipt test turns the static
 * BillingManager.answerPaidForTest on and turns it off again in finally, so later tests do not see
 * it.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

// B3: wealth, purchases, the PVP shop, coupons and store receipts.
public class WealthTests : ServerTest
{
	[Fact]
	public void BuyWithStonesTakesThePriceGivesTheGoodsAndRefusesWhenShort()
	{
		SignIn();
		User.UserInfo me = User.myInfo;
		int slots = me.equipSlot.slotNumber;
		// 3500 gold and 50 stones from sign-in become 4500 and 40.
		Assert.True(Wait(cb => Wealth.BuyProduct(2, cb)).GetBoolean("success")); // 10 stones: 1000 gold
		Assert.Equal(4500, me.wealth.gold);
		Assert.Equal(40, me.wealth.stone);

		// 40 stones are short of the 50 price. The purchase is refused and stones and slots stay
		// as they were.
		Assert.False(Wait(cb => Wealth.BuyProduct(6, cb)).GetBoolean("success")); // a slot, 50 stones
		Assert.Equal(40, me.wealth.stone);
		Assert.Equal(slots, me.equipSlot.slotNumber);
	}

	[Fact]
	public void StaminaRefillsOnePointPerChargeUpToFive()
	{
		// 3 stars with no time left to the charge read 4 at once. A second read stays 4, and the
		// remaining time, in milliseconds, is between 14 and 15 minutes.
		Wealth wealth = new Wealth(JSONObject.Parse("{\"star\": 3, \"remainTimeStar\": 0, \"chargeTime\": 15}"));
		Assert.Equal(4, wealth.star); // the charge moment has passed: one point
		Assert.Equal(4, wealth.star); // the next is 15 minutes away
		Assert.InRange(wealth.RemainTime(), 14 * 60 * 1000, 15 * 60 * 1000);
		// At 5 stars nothing is charging, so the remaining time is 0.
		Assert.Equal(0, new Wealth(JSONObject.Parse("{\"star\": 5, \"remainTimeStar\": 0}")).RemainTime());
	}

	[Fact]
	public void PvpShopSellsForShopPoints()
	{
		SignIn();
		User.UserInfo me = User.myInfo;
		bool? loaded = null;
		PVP.GetPVPShopProduct(ok => loaded = ok);
		// Waits until the callback sets loaded, then requires it to be true.
		Assert.True(UnityEngine.Engine.RunUntil(() => loaded != null) && loaded.Value);
		Assert.Equal(3, PVP.shopProducts.Count);

		int flamers = me.hasUnits.Values.Count(u => u.unitID == 4);
		Wait(cb => Wealth.BuyPVPProduct(102, cb)); // a package (its type by number): a flamethrower
		Assert.Equal(0, me.wealth.pvpShopPoint);
		Assert.Equal(flamers + 1, me.hasUnits.Values.Count(u => u.unitID == 4));
		Assert.Equal(1, me.PurchaseCount(102));
	}

	[Fact]
	public void CouponGivesMailOnce()
	{
		SignIn();
		int mails = User.myInfo.messages.Count;
		Assert.True(Wait(cb => Wealth.InputCoupon("WELCOME", cb)).GetBoolean("success"));
		Assert.Equal(mails + 1, User.myInfo.messages.Count);
		// A second use of the same code and an unknown code each add no mail.
		Wait(cb => Wealth.InputCoupon("WELCOME", cb));
		Wait(cb => Wealth.InputCoupon("NOSUCHCODE", cb));
		Assert.Equal(mails + 1, User.myInfo.messages.Count);
	}

	[Fact]
	public void StoreReceiptIsDeliveredOnlyAfterAPaidPurchase()
	{
		SignIn();
		User.UserInfo me = User.myInfo;
		BillingManager.answerPaidForTest = true;
		try
		{
			XElement receipt = null;
			BillingManager.BuyItem("stone_30", (ok, info) => receipt = info);
			// The 50 stones from sign-in plus the 30 bought give 80.
			Assert.True(Wait(cb => Wealth.BuyProduct(4, false, receipt, cb)).GetBoolean("success"));
			Assert.Equal(80, me.wealth.stone);
			Assert.Equal(60, me.wealth.paidStone);
			// The same receipt sent again leaves the stones at 80.
			Wait(cb => Wealth.BuyProduct(4, false, receipt, cb));
			Assert.Equal(80, me.wealth.stone); // a receipt counts once
		}
		finally
		{
			BillingManager.answerPaidForTest = false;
		}
	}
}
