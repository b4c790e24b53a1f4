/*
 * Keeps one shared FriendInfo per user id with a holder count, and builds three lists on top of
 * it: suggested random users, social friends and search results, each filled from a server
 * response. UpdateUserData merges JSON into the shared record without counting. GetUserData hands
 * that record out and counts a holder, and RemoveUserData releases one holder and drops the record
 * when the count reaches zero. Each list's batch update compares the incoming ids with its current
 * keys, so an entry takes one counted reference when it is added and releases it when it
 * disappears. The Get methods post to the server and report back through a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OtherUserManager
{
    /// <summary>
    /// Shared cache keyed by user id. The lists below store references taken from here, so a user
    /// who appears in several lists is one object, updated in one place.
    /// </summary>
    private static Dictionary<int, OtherUserData> _otherUserDatas = new Dictionary<int, OtherUserData>();

    /// <summary>
    /// Pairs the cached user with the number of holders that took it through GetUserData. A new
    /// entry starts at 0, and GetUserData raises the count.
    /// </summary>
    public class OtherUserData
    {
        public User.FriendInfo userData;
        public int refCount;
    }

    public OtherUserManager() { }

    /// <summary>
    /// Merges a user JSON into the cache and returns the shared object. An existing record is
    /// updated in place, so references already held elsewhere see the new values. A new record
    /// starts with refCount 0, so a caller that wants to keep it must still call GetUserData.
    /// Returns null when the JSON has no "id".
    /// </summary>
    public static User.FriendInfo UpdateUserData(JSONObject data)
    {
        if (data.Get("id") == null)
        {
            return null;
        }
        int userId = data.GetInt("id");

        if (_otherUserDatas.ContainsKey(userId))
        {
            _otherUserDatas[userId].userData.Update(data);
        }
        else
        {
            OtherUserData newData = new OtherUserData();
            newData.refCount = 0;
            newData.userData = new User.FriendInfo(data);
            _otherUserDatas.Add(userId, newData);
        }

        return _otherUserDatas[userId].userData;
    }
    /// <summary>
    /// Returns the cached user and counts the caller as a holder, so each call must be matched by
    /// one RemoveUserData. An unknown id, or an entry with no user, gives null and leaves the count
    /// alone.
    /// </summary>
    public static User.FriendInfo GetUserData(int id)
    {
        if (!_otherUserDatas.ContainsKey(id) || _otherUserDatas[id].userData == null)
        {
            return null;
        }

        _otherUserDatas[id].refCount++;
        return _otherUserDatas[id].userData;
    }
    /// <summary>
    /// Releases one holder and drops the record once the count falls below 1. Example: a user held
    /// by the random list and the enemy list has count 2; the first release leaves 1 and keeps the
    /// record, the second leaves 0 and removes it. Ids not in the cache are ignored.
    /// </summary>
    public static void RemoveUserData(int id)
    {
        if (!_otherUserDatas.ContainsKey(id))
        {
            return;
        }

        _otherUserDatas[id].refCount--;
        if (_otherUserDatas[id].refCount < 1)
        {
            _otherUserDatas.Remove(id);
        }
    }

    #region 랜덤 유저
    protected static Dictionary<int, User.FriendInfo> m_randomUsers = new Dictionary<int, User.FriendInfo>();
    /// <summary>
    /// Time of the last successful suggest request. The default DateTime is tick 0, so the time
    /// elapsed since it is huge until the first success, and the first GetRandomUser call fetches.
    /// </summary>
    private static DateTime randomRefreshTime = new DateTime();

    public static Dictionary<int, User.FriendInfo> randomUsers
    {
        get { return m_randomUsers; }
    }

    /// <summary>
    /// Adds or refreshes one random-list entry. A counted reference is taken only when the list
    /// lacks the id or holds a different object for it. If the list already holds the same shared
    /// object, no new reference is taken, which keeps one counted reference per list entry.
    /// </summary>
    public static void UpdateRandomUser(JSONObject data)
    {
        // UpdateRandomUsers passes only entries that have an "id", so UpdateUserData returns a
        // user here in that path.
        User.FriendInfo user = UpdateUserData(data);

        if (!m_randomUsers.ContainsKey(user.id))
        {
            m_randomUsers.Add(user.id, GetUserData(user.id));
        }
        else if (m_randomUsers[user.id] != user)
        {
            // The list holds an object other than the current cache record, for example one whose
            // record was dropped and rebuilt, so it takes a fresh counted reference to the current
            // one.
            m_randomUsers[user.id] = GetUserData(user.id);
        }
    }
    /// <summary>
    /// Makes the random list match a server response. removeList starts with every current id, and
    /// each id seen in the response is struck off; the ids left at the end are in the old list
    /// only. Example: list {1,2,3} and response ids {2,4}: 2 is refreshed, 4 is added, and 1 and 3
    /// are removed and released. A repeated id in the response takes no extra reference.
    /// </summary>
    public static void UpdateRandomUsers(List<JSONObject> datas)
    {
        List<int> removeList = new List<int>(m_randomUsers.Keys);
        foreach (JSONObject data in datas)
        {
            // An entry without an id is skipped entirely, so it cannot keep an existing entry in
            // the list.
            if (data.Get("id") == null)
            {
                continue;
            }

            int id = data.GetInt("id");
            removeList.Remove(id);
            if (data != null)
            {
                UpdateRandomUser(data);
            }
        }

        // Frees both the list slot and its counted reference in the shared cache.
        foreach (int removeId in removeList)
        {
            m_randomUsers.Remove(removeId);
            RemoveUserData(removeId);
        }
    }
    #endregion

    #region 페이스북 친구
    /// <summary>
    /// Social friend list, kept with the same counted-reference scheme as the random list and
    /// filled by GetFacebookFriendUser.
    /// </summary>
    protected static Dictionary<int, User.FriendInfo> m_facebookFriends = new Dictionary<int, User.FriendInfo>();
    /// <summary>
    /// Last successful social-friend fetch; it starts at tick 0, like randomRefreshTime.
    /// </summary>
    private static DateTime facebookFriendRefreshTime = new DateTime();

    public static Dictionary<int, User.FriendInfo> facebookFriends
    {
        get { return m_facebookFriends; }
    }

    /// <summary>
    /// Uses the same add-or-refresh rule as UpdateRandomUser, applied to the social friend list.
    /// </summary>
    public static void UpdateFacebookFriend(JSONObject data)
    {
        User.FriendInfo user = UpdateUserData(data);

        if (!m_facebookFriends.ContainsKey(user.id))
        {
            m_facebookFriends.Add(user.id, GetUserData(user.id));
        }
        else if (m_facebookFriends[user.id] != user)
        {
            m_facebookFriends[user.id] = GetUserData(user.id);
        }
    }
    /// <summary>
    /// Uses the same diff as UpdateRandomUsers: ids missing from the response are removed from the
    /// friend list and released in the cache.
    /// </summary>
    public static void UpdateFacebookFriends(List<JSONObject> datas)
    {
        List<int> removeList = new List<int>(m_facebookFriends.Keys);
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
                UpdateFacebookFriend(data);
            }
        }

        foreach (int removeId in removeList)
        {
            m_facebookFriends.Remove(removeId);
            RemoveUserData(removeId);
        }
    }
    #endregion

    #region 유저 검색
    /// <summary>
    /// Search results. This list has no refresh time, because GetSearchUser posts on every call.
    /// </summary>
    protected static Dictionary<int, User.FriendInfo> m_findUsers = new Dictionary<int, User.FriendInfo>();

    public static Dictionary<int, User.FriendInfo> findUsers
    {
        get { return m_findUsers; }
    }

    /// <summary>
    /// Uses the same add-or-refresh rule as the other lists, applied to search results.
    /// </summary>
    public static void UpdateFindUser(JSONObject data)
    {
        User.FriendInfo user = UpdateUserData(data);

        if (!m_findUsers.ContainsKey(user.id))
        {
            m_findUsers.Add(user.id, GetUserData(user.id));
        }
        else if (m_findUsers[user.id] != user)
        {
            m_findUsers[user.id] = GetUserData(user.id);
        }
    }

    /// <summary>
    /// Each search replaces the previous result set through the same diff, so users found only by
    /// an older search are released.
    /// </summary>
    public static void UpdateFindUsers(List<JSONObject> datas)
    {
        List<int> removeList = new List<int>(m_findUsers.Keys);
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
                UpdateFindUser(data);
            }
        }

        foreach (int removeId in removeList)
        {
            m_findUsers.Remove(removeId);
            RemoveUserData(removeId);
        }
    }
    #endregion

    /// <summary>
    /// Loads suggested users when the list is empty or the last successful load is more than 60 s
    /// old; otherwise it calls back at once with the cached list. Times are compared in whole
    /// milliseconds. Example: a refresh at 12:00:00.000 and now 12:01:00.500 give 60500 &gt; 60000,
    /// so it fetches again.
    /// </summary>
    public static void GetRandomUser(Action callBack)
    {
        if (m_randomUsers.Count < 1 || (Timef.time.Ticks / TimeSpan.TicksPerMillisecond - randomRefreshTime.Ticks / TimeSpan.TicksPerMillisecond) > 60 * 1000f)
        {
            List<Dictionary<string, object>> query = new List<Dictionary<string, object>>();
            // The body asks for the user entity together with its nested friendRequests entity,
            // both built with Util.CreateEntityReq.
            query.Add(Util.CreateEntityReq("user", -1, new object[] { "id", Util.CreateEntityReq("friendRequests", -1, new object[] { "*" }) }));

            JSON.post(Config.URL_FRIEND_SUGGEST, new Dictionary<string, object>() { { "entities", query } }, (httpStatus, data) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    if (data.GetBoolean("success"))
                    {
                        // Stamped only on success, so after a failed request the next call fetches
                        // again.
                        randomRefreshTime = Timef.time;

                        // A success response without "users" leaves the current list unchanged.
                        if (data.Get("users") != null)
                        {
                            UpdateRandomUsers(data.GetJSONList("users"));
                        }

                        if (callBack != null)
                        {
                            callBack();
                        }
                    }
                    else
                    {
                        // Server-reported failure. The message comes from an "error" object, or
                        // else from the first element of an "error" list, and stays empty
                        // otherwise. The callback is not invoked on this path.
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
                    // Transport failure. With nothing cached, a retry popup appears: retry repeats
                    // the whole call with the same callback, and cancel still calls back. With a
                    // cached list, the callback runs on the old data.
                    if (m_randomUsers.Count < 1)
                    {
                        ConnectErrorPopup.ShowRetryPopup(
                            () =>
                            {
                                GetRandomUser(callBack);
                            },
                            () =>
                            {
                                if (callBack != null)
                                {
                                    callBack();
                                }
                            });
                    }
                    else if (callBack != null)
                    {
                        callBack();
                    }
                }
            });
        }
        else if (callBack != null)
        {
            callBack();
        }
    }
    /// <summary>
    /// Follows the same flow as GetRandomUser for the social friend list, with its own 60 s refresh
    /// stamp. The retry closure captures fbIds, so a retry sends the same ids again.
    /// </summary>
    public static void GetFacebookFriendUser(List<string> fbIds, Action callBack)
    {
        if (m_facebookFriends.Count < 1 || (Timef.time.Ticks / TimeSpan.TicksPerMillisecond - facebookFriendRefreshTime.Ticks / TimeSpan.TicksPerMillisecond) > 60 * 1000f)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The request names the account type and sends the friend ids as an array.
            dic.Add("userType", "vk");
            dic.Add("friends", fbIds.ToArray());
            JSON.post(Config.URL_FRIEND_SOCIAL, dic, (httpStatus, data) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    if (data.GetBoolean("success"))
                    {
                        facebookFriendRefreshTime = Timef.time;

                        if (data.Get("users") != null)
                        {
                            UpdateFacebookFriends(data.GetJSONList("users"));
                        }

                        if (callBack != null)
                        {
                            callBack();
                        }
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
                    if (m_facebookFriends.Count < 1)
                    {
                        ConnectErrorPopup.ShowRetryPopup(
                            () =>
                            {
                                GetFacebookFriendUser(fbIds, callBack);
                            },
                            () =>
                            {
                                if (callBack != null)
                                {
                                    callBack();
                                }
                            });
                    }
                    else if (callBack != null)
                    {
                        callBack();
                    }
                }
            });
        }
        else if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Searches by nickname on every call, with no cache check or throttle. Success replaces
    /// findUsers. A transport failure shows a retry popup for the same nickname whether or not
    /// earlier results exist, and cancel still calls back.
    /// </summary>
    public static void GetSearchUser(string nickName, Action callBack)
    {
        JSON.post(Config.URL_FRIEND_FIND, new Dictionary<string, object>() { { "name", nickName } }, (httpStatus, data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                if (data.GetBoolean("success"))
                {
                    if (data.Get("users") != null)
                    {
                        UpdateFindUsers(data.GetJSONList("users"));
                    }

                    if (callBack != null)
                    {
                        callBack();
                    }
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
                ConnectErrorPopup.ShowRetryPopup(
                    () =>
                    {
                        GetSearchUser(nickName, callBack);
                    },
                    () =>
                    {
                        if (callBack != null)
                        {
                            callBack();
                        }
                    });
            }
        });
    }
}
