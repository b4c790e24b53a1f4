/*
 * Draws one shop product card and runs its purchase. setLoad reads the ProductData bound as the
 * base class's data, fills in whichever labels and sprites the prefab has, and works out a
 * sold-out state by product type. It uses that state to show the overlay and disable the buy
 * button. OnClickBuyBtn sends store-priced products through BillingManager and then reports the
 * purchase to the server; products priced in an in-game currency are checked against the player's
 * wealth and confirmed in a price popup first. Both paths show achievement and mission popups on
 * success and refresh the lobby.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackageProduct : ListObjectBase
{
    public UISprite sprite_BG;
    public UISprite sprite_SoldoutBG;
    public UITexture texture_icon;
    public UILabel label_Name;
    public UIButton btn_info;
    public UILabel label_desc;
    public UISprite sprite_EventMark;
    public UIButton btn_buy;
    public UILabel label_price;
    public GameObject soldOut;
    public UILabel label_remainTime;
    public UILabel label_buyCount;


    public ProductData productData 
    {
        get { return (ProductData)data; }
    }

    public override void setLoad()
    {
        // A row without data is hidden rather than left showing an old product.
        if (productData != null)
        {
            bool isSoldOut = false;
            gameObject.SetActive(true);

            ImageLoader.DisplayImage(texture_icon, productData.imgName);

            // Each UI part is null-checked, so one script serves card prefabs that omit some of
            // these parts.
            if (label_Name != null)
            {
                label_Name.text = productData.name;
            }

            if (label_desc != null)
            {
                label_desc.text = productData.descript;
            }

            if (label_price != null)
            {
                // Store-priced products show the store's currency code and price for the SKU;
                // other price types show the raw price number.
                if (productData.priceType == Wealth.WealthType.market)
                {
                    BillingManager.ProductDetailInfo detailInfo = BillingManager.GetProductDetailInfo(productData.SKU);
                    label_price.text = string.Format("{0} {1}", detailInfo.priceCurrencyCode, detailInfo.price);
                }
                else
                {
                    label_price.text = string.Format("{0}", productData.price);
                }
            }

            if (sprite_EventMark != null)
            {
                sprite_EventMark.gameObject.SetActive(productData.eventProduct);
            }

            switch (productData.productType)
            {
                // A subscription counts as sold out while the user's subscription is active; the
                // card then shows the days left instead of a purchase count.
                case ProductData.ProductType.Subscription:
                    if (sprite_BG != null)
                        sprite_BG.spriteName = "package_yellow";

                    if (sprite_SoldoutBG != null)
                        sprite_SoldoutBG.spriteName = "package_yellow";

                    if (btn_info != null)
                        btn_info.gameObject.SetActive(true);

                    isSoldOut = User.myInfo.userSubscription.active;

                    if (label_buyCount != null)
                        label_buyCount.gameObject.SetActive(false);

                    if (label_remainTime != null)
                    {
                        label_remainTime.gameObject.SetActive(isSoldOut);
                        label_remainTime.text = string.Format(LangPack.Get("remainTime"), User.myInfo.userSubscription.remainDay);
                    }
                    break;

                case ProductData.ProductType.Package:
                    if (sprite_BG != null)
                        sprite_BG.spriteName = "package_pink";

                    if (sprite_SoldoutBG != null)
                        sprite_SoldoutBG.spriteName = "package_pink";

                    if (btn_info != null)
                        btn_info.gameObject.SetActive(false);

                    // Event packages ask the user data whether they are sold out. Other packages
                    // compare the purchase count with quantity, where a quantity of 0 never sells
                    // out and hides the counter.
                    if (productData.eventProduct)
                    {
                        isSoldOut = User.myInfo.isSoldOutPackage(productData.id);

                        if (label_buyCount != null)
                            label_buyCount.gameObject.SetActive(false);
                    }
                    else
                    {
                        isSoldOut = User.myInfo.PurchaseCount(productData.id) >= productData.quantity && productData.quantity > 0;

                        if (label_buyCount != null)
                        {
                            // Shows the remaining purchases over the limit, clamped at zero: with
                            // quantity 3 and 1 bought it reads 2/3, and with 4 bought it reads
                            // 0/3.
                            label_buyCount.text = string.Format("{0}/{1}", Mathf.Max(productData.quantity - User.myInfo.PurchaseCount(productData.id), 0),productData.quantity);
                            label_buyCount.gameObject.SetActive(productData.quantity > 0);
                        }
                    }

                    if (label_remainTime != null)
                        label_remainTime.gameObject.SetActive(false);
                        break;
            }

            // Product types other than the two above keep isSoldOut false, so they stay buyable
            // and keep their current background sprites.
            if (soldOut != null)
                soldOut.SetActive(isSoldOut);

            if (btn_buy != null)
                btn_buy.isEnabled = !isSoldOut;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClickInfoButton()
    {
        // Only subscriptions have an info popup; other products and empty rows ignore the click.
        if (productData == null || productData.productType != ProductData.ProductType.Subscription)
            return;

        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
                 SoundManager.effectSoundName.btn_main.ToString());

        InfoPopup.ShowMessagePopup(LangPack.Get("ProductInfoTitle"), LangPack.Get("SubscriptionDesc"), false, true, NGUIText.Alignment.Center);
    }

    public void OnClickBuyBtn()
    {
        if (productData.priceType == Wealth.WealthType.market)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
                SoundManager.effectSoundName.btn_main.ToString());

            // The store purchase runs first. A false buySuccess ends the flow here with no
            // message, and only a successful store purchase is reported to the server.
            BillingManager.BuyItem(productData.SKU, (buySuccess, purchaseInfo) =>
            {
                if (buySuccess)
                {
                    // Reports the store purchase, with its purchaseInfo, to the server; a non-Ok
                    // HTTP status shows nothing.
                    Wealth.BuyProduct(productData.id, false, purchaseInfo, (status, result) =>
                    {
                        if (status == HttpManager.HttpStatus.Ok)
                        {
                            bool success = result.GetBoolean("success");
                            int serverSts = result.GetInt("status");

                            if (success)
                            {
                                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
                                    SoundManager.effectSoundName.slotmachine_lever.ToString());

                                // The lobby popups and refresh are skipped when no lobby instance
                                // exists, but the card is still redrawn below.
                                if (LobbyUIManager.Instance != null)
                                {
                                    List<Achievement> achievementList = User.myInfo.GetClearAchievements();
                                    List<Mission> missionList = User.myInfo.GetClearMissions();

                                    if (achievementList.Count > 0)
                                    {
                                        EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                                    }

                                    if (missionList.Count > 0)
                                    {
                                        EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                                    }

                                    LobbyUIManager.Instance.Refresh();
                                }

                                // Redraws this card so that a purchase that used up the limit
                                // shows as sold out at once.
                                setLoad();
                            }
                            else
                            {
                                // The error text comes from an error object or from the first
                                // entry of an error list, and is empty when neither is present.
                                string errorMessage = string.Empty;
                                if (result.GetJSONObject("error") != null)
                                {
                                    errorMessage = result.GetJSONObject("error").GetString("message");
                                }
                                else if (result.GetJSONList("error") != null)
                                {
                                    List<JSONObject> errors = result.GetJSONList("error");
                                    if (errors.Count > 0)
                                        errorMessage = errors[0].GetString("message");
                                }
                                InfoPopup.ShowWarningPopup(errorMessage);
                            }
                        }
                    });
                }
            });
        }
        else
        {
            // Starts from stone as the default and switches to the balance that matches the price
            // type; for a gold price of 500 with 300 gold, the check below fails.
            int priceValue = User.myInfo.wealth.stone;
            switch (productData.priceType)
            {
                case Wealth.WealthType.gold:
                    priceValue = User.myInfo.wealth.gold;
                    break;
                case Wealth.WealthType.stone:
                    priceValue = User.myInfo.wealth.stone;
                    break;
                case Wealth.WealthType.friendPoint:
                    priceValue = User.myInfo.wealth.friendPoint;
                    break;
            }
            if (priceValue < productData.price)
            {
                // The warning key is Shortage followed by the price type's name, for example
                // Shortagegold; no request is sent.
                InfoPopup.ShowWarningPopup(LangPack.Get("Shortage" + productData.priceType.ToString()));
                return;
            }

            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
                SoundManager.effectSoundName.btn_main.ToString());

            // The purchase request is sent only from the confirm callback of the price popup,
            // whose text key is BuyPopup followed by the product id.
            EarthKeeperPopupUI.ShowPricePopup(LangPack.Get("BuyPopup" + productData.id), productData.priceType, productData.price, delegate
            {
                Wealth.BuyProduct(productData.id, (status, result) =>
                {
                    if (status == HttpManager.HttpStatus.Ok)
                    {
                        bool success = result.GetBoolean("success");
                        int serverSts = result.GetInt("status");

                        if (success)
                        {
                            List<Achievement> achievementList = User.myInfo.GetClearAchievements();
                            List<Mission> missionList = User.myInfo.GetClearMissions();

                            if (achievementList.Count > 0)
                            {
                                EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                            }

                            if (missionList.Count > 0)
                            {
                                EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                            }
                            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
                                        SoundManager.effectSoundName.slotmachine_lever.ToString());
                            LobbyUIManager.Instance.Refresh();
                        }
                        else
                        {
                            string errorMessage = string.Empty;
                            if (result.GetJSONObject("error") != null)
                            {
                                errorMessage = result.GetJSONObject("error").GetString("message");
                            }
                            else if (result.GetJSONList("error") != null)
                            {
                                List<JSONObject> errors = result.GetJSONList("error");
                                if (errors.Count > 0)
                                    errorMessage = errors[0].GetString("message");
                            }

                            InfoPopup.ShowWarningPopup(errorMessage);
                        }
                    }
                });
            }, null, LobbyUIManager.Instance.transform);
        }
    }
}
