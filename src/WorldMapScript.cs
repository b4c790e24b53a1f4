using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The world map: its stage markers under it, seen through mapCamera.
/// </summary>
public class WorldMapScript : MonoBehaviour
{
	public static WorldMapScript Instance { get; private set; }

	public Transform mapCamera;
	public WorldMapMapIcon mapIcon;
	List<WorldMapFriendsTable> m_friendTables = new List<WorldMapFriendsTable>();

	/// <summary>
	/// Lays out the markers along the map: one a world stage of the table, and one past the last,
	/// not made yet, where the map icon stands.
	/// </summary>
	void Awake()
	{
		Instance = this;
		List<int> ids = new List<int>();
		foreach (StageData stageData in StageTable.stageDataList.Values)
		{
			if (stageData.stageType == StageData.StageType.World)
				ids.Add(stageData.stageID);
		}
		ids.Add(ids.Count > 0 ? ids[ids.Count - 1] + 1 : 1);
		mapIcon.stageIds = ids.ToArray();
		mapIcon.positions = new Vector3[ids.Count];
		for (int i = 0; i < ids.Count; i++)
		{
			GameObject marker = new GameObject("stage" + ids[i]);
			marker.transform.SetParent(transform, false);
			marker.transform.localPosition = mapIcon.positions[i] = new Vector3(i * 1.5f, i % 2, 0f);
			marker.AddComponent<SpriteRenderer>();
			marker.AddComponent<StageObject>().stageId = ids[i];
		}
	}

	/// <summary>
	/// Centres the map camera on position.
	/// </summary>
	public void MovePosition(Vector3 position)
	{
		mapCamera.position = new Vector3(position.x, position.y, mapCamera.position.z);
	}

	/// <summary>
	/// Redraws every stage marker and the map icon, and centres the map on the marker of stageId.
	/// </summary>
	public void Refresh(int stageId)
	{
		foreach (StageObjectBase stage in GetComponentsInChildren<StageObjectBase>(true))
		{
			stage.Refresh();
			if (stage.stageId == stageId)
				MovePosition(stage.selectPosition);
		}
		mapIcon.Refresh();
		RefreshFriends();
	}

	/// <summary>
	/// Each friend stands by the marker of the last stage they cleared, in one table a stage.
	/// </summary>
	void RefreshFriends()
	{
		foreach (WorldMapFriendsTable table in m_friendTables)
			Destroy(table.gameObject);
		m_friendTables.Clear();
		foreach (StageObjectBase stage in GetComponentsInChildren<StageObjectBase>(true))
		{
			List<User.FriendInfo> friends = User.myInfo.friends.FindAll(f => f.userStage.clearStageId == stage.stageId);
			if (friends.Count == 0)
				continue;
			WorldMapFriendsTable table = WorldMapFriendsTable.CreateFriendTable(stage.stageId);
			table.transform.SetParent(stage.transform, false);
			friends.ForEach(table.AddFriend);
			table.SetAlign();
			m_friendTables.Add(table);
		}
	}
}
