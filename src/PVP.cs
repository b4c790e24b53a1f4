/*
 * Holds static PVP state: the season window, the current enemy candidates and the selected enemy,
 * two ranking tables and the PVP shop catalogue. The enemy and ranking tables store user objects
 * taken from OtherUserManager, so each insertion takes a counted reference and each removal
 * releases it. The player's own ranking row uses User.myInfo instead. UpdateData applies a payload
 * to all of these, while GetEnemyUser, GetTotalRank and GetPVPShopProduct post to the server when
 * their data is empty or stale and otherwise answer from memory.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class PVP {
    /// <summary>
    /// Season bounds, set by UpdateData from "yyyyMMddHHmmss" strings.
    /// </summary>
    public static DateTime startTime;
    public static DateTime endTime;
    /// <summary>
    /// Time the shop list was last replaced. GetPVPShopProduct fetches again when its day of year
    /// differs from today's.
    /// </summary>
    public static DateTime shopProductUpdated = new DateTime();
        
    /// <summary>
    /// True when the current time is outside [startTime, endTime], meaning before the season opens
    /// or after it ends. Example: start 10:00, end 17:00 and now 18:00 give true.
    /// </summary>
    public static bool isCalc
    {
        get { return startTime > Timef.time || endTime < Timef.time; }
    }
    
    // 적 유저
    #region member function    
    protected static Dictionary<int, User.FriendInfo> mEnemyUsers = new Dictionary<int, User.FriendInfo>();

    public static Dictionary<int, User.FriendInfo> enemyUsers
    {
        get { return mEnemyUsers; }
    }    

    /// <summary>
    /// Set by SelectEnemy and not counted in OtherUserManager, so holding it does not keep the
    /// user's cache record alive.
    /// </summary>
    public static User.FriendInfo selectEnemy
    {
        get;
        private set;
    }

    public static void SelectEnemy(User.FriendInfo enemy)
    {
        selectEnemy = enemy;
    }

    /// <summary>
    /// Uses the same add-or-refresh rule as OtherUserManager's lists: a counted reference is taken
    /// only when the id is new or maps to a different object.
    /// </summary>
    public static void UpdateEnemy(JSONObject data)
    {
        User.FriendInfo info = OtherUserManager.UpdateUserData(data);

        if (!mEnemyUsers.ContainsKey(info.id))
        {
            mEnemyUsers.Add(info.id, OtherUserManager.GetUserData(info.id));
        }
        else if (mEnemyUsers[info.id] != info)
        {
            mEnemyUsers[info.id] = OtherUserManager.GetUserData(info.id);
        }
    }

    /// <summary>
    /// Compares the enemy table with a response. Ids present are refreshed or added, and ids absent
    /// are removed and released. Entries without an id are skipped.
    /// </summary>
    public static void UpdateEnemys(List<JSONObject> datas)
    {
        List<int> removeList = new List<int>(mEnemyUsers.Keys);
        foreach (JSONObject data in datas)
        {
            if (data.Get("id") == null)
            {
                continue;
            }

            int id = data.GetInt("id");
            removeList.Remove(id);
            if (data != null)
            {
                UpdateEnemy(data);
            }
        }

        foreach (int removeId in removeList)
        {
            mEnemyUsers.Remove(removeId);
            OtherUserManager.RemoveUserData(removeId);
        }
    }

    /// <summary>
    /// Copies the keys before clearing the table, so each enemy's cache reference can still be
    /// released afterwards.
    /// </summary>
    public static void ClearEnemyInfo()
    {
        List<int> removeList = new List<int>(mEnemyUsers.Keys);
        mEnemyUsers.Clear();

        foreach (int removeId in removeList)
        {
            OtherUserManager.RemoveUserData(removeId);
        }
    }

    /// <summary>
    /// Last successful enemy fetch. Enemy data counts as fresh for 10 s after it.
    /// </summary>
    private static DateTime refreshEnemyTime = new DateTime();
    /// <summary>
    /// Seconds until the 10 s enemy cooldown ends, computed in milliseconds and then divided by
    /// 1000. Example: a refresh 4.2 s ago gives (10000 − 4200) / 1000 = 5.8. The result goes
    /// negative once the cooldown has passed.
    /// </summary>
    public static float RefreshEnemyRemainTime()
    {
        return ((refreshEnemyTime.Ticks / TimeSpan.TicksPerMillisecond + 10 * 1000) - Timef.time.Ticks / TimeSpan.TicksPerMillisecond) / 1000f;
    }

    /// <summary>
    /// Fetches enemy candidates when none are held or more than 10 s have passed; otherwise it
    /// calls back with true on the cached table. Both paths return true, so the outcome comes
    /// through the callback. It is true after a successful fetch or a cache hit, and false on a
    /// server error, on a transport failure with enemies already held, or when the retry popup is
    /// cancelled.
    /// </summary>
    public static bool GetEnemyUser(Action<bool> callBack)
    {
        if (mEnemyUsers.Count < 1 || (Timef.time.Ticks / TimeSpan.TicksPerMillisecond - refreshEnemyTime.Ticks / TimeSpan.TicksPerMillisecond) > 10 * 1000f)
        {
            JSON.post(Config.URL_PVP_ENEMY, new Dictionary<string, object>() { }, (httpStatus, data) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    if (data.GetBoolean("success"))
                    {
                        // Only a successful response restarts the 10 s cooldown.
                        refreshEnemyTime = Timef.time;

                        if (data.Get("enemies") != null)
                        {
                            UpdateEnemys(data.GetJSONList("enemies"));
                        }

                        if (callBack != null)
                            callBack(true);
                    }
                    else
                    {
                        int status = data.GetInt("status");
                        string errMessage = string.Empty;
                        if (data.GetJSONObject("error") != null)
                        {
                            errMessage = data.GetJSONObject("error").GetString("message");
                        }
                        else if (data.GetJSONList("error") != null)
                        {
                            List<JSONObject> errList = data.GetJSONList("error");
                            if (errList.Count > 0)
                                errMessage = errList[0].GetString("message");
                        }
                        // On this path the callback runs before the warning popup.
                        if (callBack != null)
                            callBack(false);
                        InfoPopup.ShowWarningPopup(errMessage, true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);
                    }
                }
                else
                {
                    // On a transport failure with an empty table, a retry popup repeats the call
                    // with the same callback. With enemies already held, it reports false and
                    // keeps them.
                    if (enemyUsers.Count < 1)
                    {
                        ConnectErrorPopup.ShowRetryPopup(
                            () =>
                            {
                                GetEnemyUser(callBack);
                            },
                            () =>
                            {
                                if (callBack != null)
                                    callBack(false);
                            });
                    }
                    else if (callBack != null)
                        callBack(false);
                }
            });
            return true;
        }
        // Cache hit: the existing table is still inside its 10 s window.
        callBack(true);
        return true;
    }
    #endregion // member function

    #region PVP 전체 랭킹 데이터
    /// <summary>
    /// Two ranking tables keyed by user id. UpdateRankings and UpdateTotalRankings recreate them if
    /// they have been set to null.
    /// </summary>
    public static Dictionary<int, User.FriendInfo> ranking = new Dictionary<int, User.FriendInfo>();
    public static Dictionary<int, User.FriendInfo> totalRanking = new Dictionary<int, User.FriendInfo>();
    /// <summary>
    /// Last successful total-ranking fetch. It starts at tick 0, so the elapsed time is huge until
    /// the first success.
    /// </summary>
    private static DateTime refreshTotalRankTime;

    /// <summary>
    /// Compares the ranking table with a response list. The player's own row updates User.myInfo
    /// and stores that object directly, outside the counted cache. Other rows go through
    /// OtherUserManager and take the usual counted reference. While User.myInfo is null, every row
    /// is skipped, but its id is still struck off removeList.
    /// </summary>
    public static void UpdateRankings(List<JSONObject> rankingDatas)
    {
        if (ranking == null)
            ranking = new Dictionary<int, User.FriendInfo>();

        List<int> removeList = new List<int>(ranking.Keys);

        foreach (JSONObject rankingData in rankingDatas)
        {
            if (rankingData.Get("id") == null)
                continue;
            int userId = rankingData.GetInt("id");
            // The id is struck off before the myInfo check, so an existing row for this id stays
            // even when the row cannot be processed yet.
            removeList.Remove(userId);

            if (User.myInfo == null)
                continue;

            if (User.myInfo.id == userId)
            {
                User.myInfo.Update(rankingData);
                if (!ranking.ContainsKey(userId))
                {
                    ranking.Add(userId, User.myInfo);
                }
                else if (ranking[userId] != User.myInfo)
                {
                    ranking[userId] = User.myInfo;
                }
            }
            else
            {
                User.FriendInfo info = OtherUserManager.UpdateUserData(rankingData);
                if (!ranking.ContainsKey(info.id))
                {
                    ranking.Add(info.id, OtherUserManager.GetUserData(info.id));
                }
                else if (ranking[info.id] != info)
                {
                    ranking[info.id] = OtherUserManager.GetUserData(info.id);
                }
            }
        }

        // Removed ids are also released in the shared cache; RemoveUserData ignores ids the cache
        // does not hold.
        foreach (int removeId in removeList)
        {
            ranking.Remove(removeId);
            OtherUserManager.RemoveUserData(removeId);
        }
    }
    /// <summary>
    /// Applies the same diff and own-row rule as UpdateRankings to totalRanking.
    /// </summary>
    public static void UpdateTotalRankings(List<JSONObject> rankingDatas)
    {
        if (totalRanking == null)
            totalRanking = new Dictionary<int, User.FriendInfo>();

        List<int> removeList = new List<int>(totalRanking.Keys);

        foreach (JSONObject rankingData in rankingDatas)
        {
            if (rankingData.Get("id") == null)
                continue;
            int userId = rankingData.GetInt("id");
            removeList.Remove(userId);

            if (User.myInfo == null)
                continue;

            if (User.myInfo.id == userId)
            {
                User.myInfo.Update(rankingData);
                if (!totalRanking.ContainsKey(userId))
                {
                    totalRanking.Add(userId, User.myInfo);
                }
                else if (totalRanking[userId] != User.myInfo)
                {
                    totalRanking[userId] = User.myInfo;
                }
            }
            else
            {
                User.FriendInfo info = OtherUserManager.UpdateUserData(rankingData);
                if (!totalRanking.ContainsKey(info.id))
                {
                    totalRanking.Add(info.id, OtherUserManager.GetUserData(info.id));
                }
                else if (totalRanking[info.id] != info)
                {
                    totalRanking[info.id] = OtherUserManager.GetUserData(info.id);
                }
            }
        }

        foreach (int removeId in removeList)
        {
            totalRanking.Remove(removeId);
            OtherUserManager.RemoveUserData(removeId);
        }
    }

    /// <summary>
    /// Applies each PVP section present in a payload. A missing section leaves its state untouched.
    /// </summary>
    public static void UpdateData(JSONObject data)
    {
        if (data.Get("pvp") != null)
        {
            JSONObject pvpData = data.GetJSONObject("pvp");

            // A missing start time defaults to now, and a missing end time defaults to now plus 7
            // hours. Both go through the same format, so sub-second parts are dropped. Example:
            // now 13:05:09.400 gives a window from 13:05:09 to 20:05:09.
            startTime = DateTime.ParseExact(pvpData.GetString("startTime", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            endTime = DateTime.ParseExact(pvpData.GetString("endTime", Timef.time.AddHours(7).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        if (data.Get("pvpRanking") != null)
        {
            UpdateRankings(data.GetJSONList("pvpRanking"));
        }

        if (data.Get("pvpTotalRanking") != null)
        {
            UpdateTotalRankings(data.GetJSONList("pvpTotalRanking"));
        }

        if (data.Get("pvpProducts") != null)
        {
            UpdateShopProducts(data.GetJSONList("pvpProducts"));
        }
    }

    /// <summary>
    /// Empties the three tables in place. The season times, the selected enemy and the shop list
    /// are kept.
    /// </summary>
    public static void Reset()
    {
        if (ranking != null)
        {
            ranking.Clear();
        }

        if (totalRanking != null)
        {
            totalRanking.Clear();
        }

        if (enemyUsers != null)
        {
            enemyUsers.Clear();
        }
    }

    /// <summary>
    /// Requests the total ranking when the table is empty or more than 60 s old. A successful
    /// response is passed to callBack as it is; this method does not call UpdateTotalRankings
    /// itself. On a cache hit, callBack receives a status and null data.
    /// </summary>
    public static void GetTotalRank(JSON.CallbackJSON callBack = null)
    {
        if (totalRanking.Count < 1 || (Timef.time.Ticks / TimeSpan.TicksPerMillisecond - refreshTotalRankTime.Ticks / TimeSpan.TicksPerMillisecond) > 60 * 1000f)
        {
            List<Dictionary<string, object>> query = new List<Dictionary<string, object>>();
            query.Add(Util.CreateEntityReq("pvpTotalRanking", -1, new object[] { "*" }));

            JSON.post(Config.URL_ENTITY, new Dictionary<string, object>() { { "entities", query } }, (httpStatus, data) =>
            {
                // A response lacking "success", including a null one, is handled as a connection
                // failure whatever httpStatus says.
                if (data != null && data.Get("success") != null)
                {
                    if (data.GetBoolean("success"))
                    {
                        refreshTotalRankTime = Timef.time;
                        if (callBack != null)
                            callBack(httpStatus, data);
                    }
                    else
                    {
                        int status = data.GetInt("status");
                        string errMessage = string.Empty;
                        if (data.GetJSONObject("error") != null)
                        {
                            errMessage = data.GetJSONObject("error").GetString("message");
                        }
                        else if (data.GetJSONList("error") != null)
                        {
                            List<JSONObject> errList = data.GetJSONList("error");
                            if (errList.Count > 0)
                                errMessage = errList[0].GetString("message");
                        }
                        InfoPopup.ShowWarningPopup(errMessage, true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);
                    }
                }
                else
                {
                    // Here the retry popup has no cancel action. When the table already has rows,
                    // nothing happens on this path, and the callback is not called.
                    if (totalRanking.Count < 1)
                    {
                        ConnectErrorPopup.ShowRetryPopup(() =>
                        {
                            GetTotalRank(callBack);
                        }, null);
                    }
                }
            });
        }
        else if (callBack != null)
            callBack(totalRanking.Count > 0 ? HttpManager.HttpStatus.Ok : HttpManager.HttpStatus.BadRequest, null);

    }
    #endregion


    #region PVP 상점
    /// <summary>
    /// PVP shop catalogue, replaced as a whole by UpdateShopProducts.
    /// </summary>
    public static List<ProductData> shopProducts = new List<ProductData>();

    /// <summary>
    /// Linear search by product id that returns null when the id is absent. The first match wins if
    /// ids repeat.
    /// </summary>
    public static ProductData GetShopProductData(int productId)
    {
        for (int i = 0; i < shopProducts.Count; i++)
        {
            if (shopProducts[i].id == productId)
            {
                return shopProducts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the catalogue from JSON and stamps shopProductUpdated, which drives the day-based
    /// staleness check.
    /// </summary>
    public static void UpdateShopProducts(List<JSONObject> shopProductsData)
    {
        if (shopProducts == null)
            shopProducts = new List<ProductData>();

        shopProducts.Clear();

        foreach (JSONObject shopProductData in shopProductsData)
        {
            shopProducts.Add(new ProductData(shopProductData));
        }

        shopProductUpdated = Timef.time;
    }

    /// <summary>
    /// Fetches the catalogue when it is empty or when today's day of year differs from that of the
    /// last update; for example, an update on day 45 and now day 46 means a fetch. A successful
    /// fetch only reports true to callBack; the list itself changes only through
    /// UpdateShopProducts. If the response lacks "success" while products are already listed,
    /// nothing calls back.
    /// </summary>
    public static void GetPVPShopProduct(Action<bool> callBack)
    {
        if (shopProducts.Count < 1 || Timef.time.DayOfYear != shopProductUpdated.DayOfYear)
        {
            List<Dictionary<string, object>> query = new List<Dictionary<string, object>>();
            query.Add(Util.CreateEntityReq("pvpProducts", -1, new object[] { "*" }));

            JSON.post(Config.URL_ENTITY, new Dictionary<string, object>() { { "entities", query } }, (httpStatus, data) =>
            {
                if (data != null && data.Get("success") != null)
                {
                    if (data.GetBoolean("success"))
                    {
                        if (callBack != null)
                            callBack(data.GetBoolean("success"));
                    }
                    else
                    {
                        int status = data.GetInt("status");
                        string errMessage = string.Empty;
                        if (data.GetJSONObject("error") != null)
                        {
                            errMessage = data.GetJSONObject("error").GetString("message");
                        }
                        else if (data.GetJSONList("error") != null)
                        {
                            List<JSONObject> errList = data.GetJSONList("error");
                            if (errList.Count > 0)
                                errMessage = errList[0].GetString("message");
                        }
                        InfoPopup.ShowWarningPopup(errMessage, true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);

                        if (callBack != null)
                            callBack(false);
                    }
                }
                else
                {
                    if (shopProducts.Count < 1)
                    {
                        ConnectErrorPopup.ShowRetryPopup(() =>
                        {
                            GetPVPShopProduct(callBack);
                        }, () =>
                        {
                            if (callBack != null)
                                callBack(false);
                        });
                    }
                }
            });
        }
        else if (callBack != null)
        {
            // A cache hit reports whether any products are listed.
            callBack(shopProducts.Count > 0);
        }
    }
    #endregion
}
