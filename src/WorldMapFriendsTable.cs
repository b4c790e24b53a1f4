/*
 * World map badge for the friends at one stage. CreateFriendTable builds it from a prefab, callers
 * add friends one at a time, and SetAlign sorts them and fills the photo slots. A touch then opens
 * a popup listing every added friend.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapFriendsTable : MonoBehaviour
{
    public int currentStageId { get; private set; }

    public FBPhoto[] fbPhotos;
    public AlignTools friendItems;

    private List<User.FriendInfo> m_friendList = new List<User.FriendInfo>();

    public static WorldMapFriendsTable CreateFriendTable(int stageId)
    {
        // Returns null when the prefab fails to load.
        var prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "WorldMap/FriendsTable");
        WorldMapFriendsTable comp = null;
        if (prefab)
        {
            var go = GameObject.Instantiate(prefab);
            comp = go.GetComponent<WorldMapFriendsTable>();
            comp.currentStageId = stageId;
        }
        return comp;
    }

    public void AddFriend(User.FriendInfo friend)
    {
        m_friendList.Add(friend);
    }

    public void SetAlign()
    {
        // sorting
        m_friendList.Sort(delegate(User.FriendInfo x, User.FriendInfo y)
        {
            int result = 0;
            if (x.level < y.level)
                result = -1;
            else if (x.level > y.level)
                result = 1;
            return result;
        });

        // Slots past the friend count are hidden. Friends past fbPhotos.Length get no photo but
        // stay in the list the popup shows. AlignItems needs at least as many entries as fbPhotos.
        for (int i = 0; i < fbPhotos.Length; ++i)
        {
            if ( i < m_friendList.Count)
            {
                friendItems.AlignItems[i].gameObject.SetActive(true);
                fbPhotos[i].SetUserInfo(m_friendList[i]);
            }
            else
            {
                friendItems.AlignItems[i].gameObject.SetActive(false);
            }
        }

        friendItems.SetAllign();
    }

    public void TouchEnd()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // 팝업 띄우기
        EarthKeeperPopupUI.ShowFriendListPopup(LobbyUIManager.Instance.uiCamera.transform, m_friendList);
    }
}
