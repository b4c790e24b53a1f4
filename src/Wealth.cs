/*
 * Holds the player's currencies, tickets and star stamina read from server JSON, and sends store
 * purchase, PvP shop, receipt delivery and coupon requests. Init fills every field from a full
 * payload, while Update overwrites only the keys that are present, so a partial server reply
 * leaves the other balances alone. Stars regenerate lazily: reading star adds one when the count
 * is below 5 and the charge deadline has passed, and RemainTime works from the same
 * nextChargeTime. Each purchase method lists the user fields the server should send back, posts
 * the request, logs the product on an Ok reply and offers a retry popup otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

public class Wealth : Entity
{
    /// <summary>
    /// market is -1, which keeps it outside the 0-based entries: star is 0 and OutOfIndex comes out
    /// as 7. DeliveryProduct compares priceType against market to choose the store purchase log.
    /// </summary>
    public enum WealthType
    {
		market = -1,
		star,
        gold,
        stone,
        friendPoint,
        pvpShopPoint,
        pvpTicket,
        fightTicket,

        OutOfIndex
    }

    /// <summary>
    /// Every balance is reached only through Get and Set on these wrappers, and the public
    /// properties below forward to them.
    /// </summary>
    protected SGuard.CSecureVar<int> se_star = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_freeGold = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_freeStone = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_paidGold = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_paidStone = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_friendPoint = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_pvpShopPoint = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_pvpTicket = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_pvpMaxTicket = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_guildWarTicket = new SGuard.CSecureVar<int>();

    /// <summary>
    /// Reading star can change state. When fewer than 5 stars are held and RemainTime is zero or
    /// negative, the getter moves nextChargeTime forward by chargeTime minutes and adds one star.
    /// Each read adds at most one star, so after a long gap later reads keep adding until the count
    /// reaches 5 or the deadline is back in the future. Example: with 3 stars, chargeTime 15 and a
    /// deadline one minute ago, the result is 4 stars and a deadline 14 minutes ahead.
    /// </summary>
    public int star { get
        {
            if (se_star.Get() < 5 && RemainTime() <= 0)
            {
                nextChargeTime = nextChargeTime.AddMinutes(chargeTime);
                se_star.Set(se_star.Get() + 1);
            }

            return se_star.Get();
        }
        // The setter stores the count directly and skips the regeneration check.
        protected set { se_star.Set(value); }
    }
    public int freeGold { get { return se_freeGold.Get(); } protected set { se_freeGold.Set(value); } }
    public int freeStone { get { return se_freeStone.Get(); } protected set { se_freeStone.Set(value); } }
    public int paidGold { get { return se_paidGold.Get(); } protected set { se_paidGold.Set(value); } }
    public int paidStone { get { return se_paidStone.Get(); } protected set { se_paidStone.Set(value); } }
    /// <summary>
    /// gold and stone are read-only sums, so freeGold 100 plus paidGold 50 reads as 150. They
    /// change only through their free and paid parts.
    /// </summary>
    public int gold { get { return freeGold + paidGold; } }
    public int stone { get { return freeStone + paidStone; } }
    public int friendPoint { get { return se_friendPoint.Get(); } protected set { se_friendPoint.Set(value); } }
    public int pvpShopPoint { get { return se_pvpShopPoint.Get(); } protected set { se_pvpShopPoint.Set(value); } }
    public int pvpTicket { get { return se_pvpTicket.Get(); } protected set { se_pvpTicket.Set(value); } }
    public int pvpMaxTicket { get { return se_pvpMaxTicket.Get(); } protected set { se_pvpMaxTicket.Set(value); } }
    public int guildWarTicket { get { return se_guildWarTicket.Get(); } protected set { se_guildWarTicket.Set(value); } }
    public DateTime lastUpdated { get; protected set; }
    /// <summary>
    /// This is the local moment the next star is due, on the Timef.time clock.
    /// </summary>
    public DateTime nextChargeTime { get; protected set; }
    public int chargeTime { get; protected set; }

    /// <summary>
    /// Init is skipped for null data, so the fields stay unset until Init or Update runs.
    /// </summary>
    public Wealth(JSONObject data = null)
        : base()
    {
        if (data != null)
            Init(data);
    }

    /// <summary>
    /// Init needs a non-null payload and assigns every field. chargeTime falls back to 15 minutes
    /// when its key is missing.
    /// </summary>
    public override void Init(JSONObject data)
    {
        star = data.GetInt("star");
        freeGold = data.GetInt("freeGold");
        freeStone = data.GetInt("freeStone");
        // The server keys gold and stone hold the paid parts.
        paidGold = data.GetInt("gold");
        paidStone = data.GetInt("stone");
        friendPoint = data.GetInt("friendPoint");
        chargeTime = data.GetInt("chargeTime", 15);
        pvpShopPoint = data.GetInt("pvpShopPoint");
        pvpTicket = data.GetInt("pvpTicket");
        pvpMaxTicket = data.GetInt("pvpMaxTicket");
        guildWarTicket = data.GetInt("guildWarTicket");
        // remainTimeStar is the number of milliseconds until the next star; it is turned into
        // ticks and added to the current time. The fallback, 15*60*1000, is 900000 ms, which is 15
        // minutes.
        nextChargeTime = Timef.time.AddTicks(data.GetInt("remainTimeStar", 15 * 60 * 1000) * TimeSpan.TicksPerMillisecond);
        // lastUpdated is parsed with the fixed yyyyMMddHHmmss layout and the invariant culture.
        // When the key is missing, the current time is formatted and parsed back, which gives now
        // truncated to whole seconds. A string in any other layout makes ParseExact throw
        // FormatException.
        lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Update merges a partial payload: a field changes only when its key is present, so a reply
    /// holding just gold leaves stars and tickets as they were.
    /// </summary>
    public override void Update(JSONObject data)
    {
        if (data.Get("star") != null) star = data.GetInt("star");
        if (data.Get("freeGold") != null) freeGold = data.GetInt("freeGold");
        if (data.Get("freeStone") != null) freeStone = data.GetInt("freeStone");
        if (data.Get("gold") != null) paidGold = data.GetInt("gold");
        if (data.Get("stone") != null) paidStone = data.GetInt("stone");
        if (data.Get("friendPoint") != null) friendPoint = data.GetInt("friendPoint");
        if (data.Get("pvpShopPoint") != null) pvpShopPoint = data.GetInt("pvpShopPoint");
        if (data.Get("pvpTicket") != null) pvpTicket = data.GetInt("pvpTicket");
        if (data.Get("pvpMaxTicket") != null) pvpMaxTicket = data.GetInt("pvpMaxTicket");
        if (data.Get("guildWarTicket") != null) guildWarTicket = data.GetInt("guildWarTicket");
        if (data.Get("chargeTime") != null) chargeTime = data.GetInt("chargeTime");
        // Unlike Init, there is no default here; without remainTimeStar the current deadline is
        // kept.
        if (data.Get("remainTimeStar") != null) nextChargeTime = Timef.time.AddTicks(data.GetInt("remainTimeStar") * TimeSpan.TicksPerMillisecond);
        // lastUpdated is refreshed on every Update and becomes the current time when the payload
        // has no value.
        lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns the milliseconds until the next star, or 0 when 5 or more are held. The value goes
    /// negative once the deadline passes, and the star getter treats that as due. Example: a
    /// deadline 90 seconds ahead gives 90000. It reads se_star rather than star, because star calls
    /// this method and would otherwise recurse.
    /// </summary>
    public long RemainTime()    //체력 차는 시간
    {
        if (se_star.Get() >= 5)
            return 0;

        // Both times are converted to whole milliseconds before subtracting.
        return nextChargeTime.Ticks / TimeSpan.TicksPerMillisecond - Timef.time.Ticks / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// A null purchaseInfo goes through the plain buy endpoint; a store receipt goes to
    /// DeliveryProduct, with fromeCrm passed on.
    /// </summary>
    public static void BuyProduct(int productId, bool fromeCrm, XElement purchaseInfo, JSON.CallbackJSON callBack)
    {
        if (purchaseInfo == null)
            BuyProduct(productId, callBack);
        else
            DeliveryProduct(productId, fromeCrm, purchaseInfo, callBack);

    }

    /// <summary>
    /// Posts a purchase of productId and asks for the listed user fields in the reply. productId is
    /// expected to resolve in ProductTable, because productData is read before the post and again
    /// in the callback.
    /// </summary>
    public static void BuyProduct(int productId, JSON.CallbackJSON callBack)
    {
        List<object> property = new List<object>();
        List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();

        ProductData productData = ProductTable.GetProductData(productId);

        // These names choose which user fields the reply carries, next to the nested userRecord
        // request added below.
        property.Add("id");
        property.Add("wealth");
        property.Add("events");
        property.Add("messages");
        property.Add("userSubscription");

        // Package data is a slash-separated list read in pairs, with the kind at even indices. For
        // "unit/3/rune/5" the loop adds hasUnits and hasRunes, so the granted items come back in
        // the reply. Unknown kinds add nothing.
        if (productData.productType == ProductData.ProductType.Package && productData.data != null && productData.data != string.Empty)
        {
            string[] packageInfo = productData.data.Split('/');
            for (int i = 0; i < packageInfo.Length; i += 2)
            {
                switch (packageInfo[i])
                {
                    case "unit":
                        property.Add("hasUnits");
                        break;
                    case "rune":
                        property.Add("hasRunes");
                        break;
                    case "hero":
                        property.Add("hasHeros");
                        break;
                }
            }
        }

        // A nested request for the userRecord entity, limited to obtainGold and placed inside the
        // user request's field list.
        property.Add(Util.CreateEntityReq("userRecord", -1, new object[] { "obtainGold" }));

        // The whole field list is wrapped in a single user entity request, which the post sends
        // under "entities".
        entities.Add(Util.CreateEntityReq("user", -1, property.ToArray()));

        // The payload is sent with Aes.Type.Default encryption, and the lambda runs when the HTTP
        // request finishes.
        JSON.post(Config.URL_PRODUCT_BUY, new Dictionary<string, object>
        {
            { "productId", productId },
            { "entities", entities }
        }, (httpStatus, data) =>
        {
            // On Ok, the product fields are logged and the raw reply is handed to callBack, so the
            // caller reads success and status itself.
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                SendLog.LogType logType = SendLog.LogType.TutorialEnter;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("productID", productData.id.ToString());
                dic.Add("productType", productData.productType.ToString());
                dic.Add("productTake", productData.takePrice.ToString());
                dic.Add("priceType", productData.priceType.ToString());
                dic.Add("price", productData.price.ToString());
                SendLog.Send(logType, dic);

                if (callBack != null)
                    callBack(httpStatus, data);
            }
            else
            {
                // On any other status, the retry button repeats the whole request with the same
                // arguments and cancel does nothing, so callBack is not called on this path.
                ConnectErrorPopup.ShowRetryPopup(() => { BuyProduct(productId, callBack); }, () => { });
            }
        }, encryptType: Aes.Type.Default);
    }

    /// <summary>
    /// PvP Product Call
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="callBack"></param>
    public static void BuyPVPProduct(int productId, JSON.CallbackJSON callBack)
    {
        // Follows the BuyProduct flow against the PvP shop: the product comes from
        // PVP.GetShopProductData, the id is sent as pvpProductId, and the reply also asks for
        // purchaseHistory and every userRecord field ("*").
        List<object> property = new List<object>();
        List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
        ProductData productData = PVP.GetShopProductData(productId);

        property.Add("id");
        property.Add("wealth");
        property.Add("messages");
        property.Add("purchaseHistory");
        property.Add(Util.CreateEntityReq("userRecord", -1, new object[] { "*" }));

        // Package kinds are read in pairs, the same way as in BuyProduct.
        if (productData.productType == ProductData.ProductType.Package && productData.data != null && productData.data != string.Empty)
        {
            string[] packageInfo = productData.data.Split('/');
            for (int i = 0; i < packageInfo.Length; i += 2)
            {
                switch (packageInfo[i])
                {
                    case "unit":
                        property.Add("hasUnits");
                        break;
                    case "rune":
                        property.Add("hasRunes");
                        break;
                    case "hero":
                        property.Add("hasHeros");
                        break;
                }
            }
        }

        property.Add(Util.CreateEntityReq("userRecord", -1, new object[] { "obtainGold" }));

        entities.Add(Util.CreateEntityReq("user", -1, property.ToArray()));

        JSON.post(Config.URL_PVPPRODUCT_BUY, new Dictionary<string, object>
        {
            { "pvpProductId", productId },
            { "entities", entities }
        }, (httpStatus, data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                SendLog.LogType logType = SendLog.LogType.TutorialEnter;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("productID", productData.id.ToString());
                dic.Add("productType", productData.productType.ToString());
                dic.Add("productTake", productData.takePrice.ToString());
                dic.Add("priceType", productData.priceType.ToString());
                dic.Add("price", productData.price.ToString());
                SendLog.Send(logType, dic);

                if (callBack != null)
                    callBack(httpStatus, data);
            }
            else
            {
                // Retry calls BuyPVPProduct again with the same arguments; cancel leaves callBack
                // uncalled.
                ConnectErrorPopup.ShowRetryPopup(() => { BuyPVPProduct(productId, callBack); }, () => { });
            }
        }, encryptType: Aes.Type.Default);
    }

    /// <summary>
    /// Sends a store receipt for delivery by the server. purchaseInfo must have token and receipt
    /// attributes, because their Value is read straight away.
    /// </summary>
    public static void DeliveryProduct(int productId, bool fromCRM, XElement purchaseInfo, JSON.CallbackJSON callBack)
    {
        string token = purchaseInfo.Attribute("token").Value;
        string receipt = purchaseInfo.Attribute("receipt").Value;
        string store = string.Empty;

        // store is "google" on Android and "apple" on iPhone; every other platform sends an empty
        // string.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                store = "google";
                break;
            case RuntimePlatform.IPhonePlayer:
                store = "apple";
                break;
        }

        List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
        // The reply is asked for wealth, messages, events, subscription, missions and crm data,
        // plus userRecord.obtainGold.
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "messages", "events", "userSubscription", "hasMissions", "crm",
            Util.CreateEntityReq("userRecord", -1,  new object[] {"obtainGold" }) }));

        ProductData productData = ProductTable.GetProductData(productId);

        JSON.post(Config.URL_PRODUCT_DELIVERY, new Dictionary<string, object>
        {
            { "productId", productId },
            { "receipt", receipt },
            { "fromCRM", fromCRM },
            { "token", token },
            { "store", store },
            { "entities", entities }
        }, (httpStatus, data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");

                // For a real-money product, the saved purchase info is removed from BillingManager
                // only after an Ok reply, and the purchase is logged with the store's price and
                // currency code. A failed request keeps the info for the retry.
                if (productData.priceType == WealthType.market)
                {
                    BillingManager.RemovePurchaseInfo(purchaseInfo);
                    BillingManager.ProductDetailInfo productInfo = BillingManager.GetProductDetailInfo(productData.SKU);
                    SendLog.LogType logType = SendLog.LogType.Purchase;
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("productID", productData.id.ToString());
                    dic.Add("productType", productData.productType.ToString());
                    dic.Add("productTake", productData.takePrice.ToString());
                    dic.Add("currencyCode", productInfo.priceCurrencyCode);
                    dic.Add("price", productInfo.price);
                    // The af_ keys repeat the id, currency and price under a second set of names,
                    // with the quantity fixed at 1.
                    dic.Add("af_content_id", productData.id.ToString());
                    dic.Add("af_currency", productInfo.priceCurrencyCode);
                    dic.Add("af_price", productInfo.price);
                    dic.Add("af_quantity", "1");
                    dic.Add("af_revenue", productInfo.price);
                    SendLog.Send(logType, dic);
                }
                else if(productData != null)
                {
                    SendLog.LogType logType = SendLog.LogType.TutorialEnter;
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("productID", productData.id.ToString());
                    dic.Add("productType", productData.productType.ToString());
                    dic.Add("productTake", productData.takePrice.ToString());
                    dic.Add("priceType", productData.priceType.ToString());
                    dic.Add("price", productData.price.ToString());
                    SendLog.Send(logType, dic);
                }

                

                if (callBack != null)
                    callBack(httpStatus, data);
            }
            else
            {
                // Retrying sends the same purchaseInfo, so the same receipt and token go out
                // again.
                ConnectErrorPopup.ShowRetryPopup(() => { DeliveryProduct(productId, fromCRM, purchaseInfo, callBack); }, () => { });
            }
        }, encryptType: Aes.Type.Default);
    }

    /// <summary>
    /// Redeems a coupon number and asks only for id and messages back. Every status, Ok or not,
    /// goes straight to callBack, with no retry popup.
    /// </summary>
    public static void InputCoupon(string couponId, JSON.CallbackJSON callBack)
    {
        List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages" }));

        JSON.post(Config.URL_PRODUCT_COUPON, new Dictionary<string, object>
        {
            { "number", couponId },
            { "entities", entities }
        }, (httpStatus, data) =>
        {
            if (callBack != null)
                callBack(httpStatus, data);
        }, encryptType: Aes.Type.Default);
    }
}
