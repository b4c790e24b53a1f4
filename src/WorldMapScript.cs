using UnityEngine;

/// <summary>
/// The world map: its stage markers under it, seen through mapCamera.
/// </summary>
public class WorldMapScript : MonoBehaviour
{
	public static WorldMapScript Instance { get; private set; }

	public Transform mapCamera;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Centres the map camera on position.
	/// </summary>
	public void MovePosition(Vector3 position)
	{
		mapCamera.position = new Vector3(position.x, position.y, mapCamera.position.z);
	}

	/// <summary>
	/// Redraws every stage marker and centres the map on the marker of stageId.
	/// </summary>
	public void Refresh(int stageId)
	{
		foreach (StageObjectBase stage in GetComponentsInChildren<StageObjectBase>(true))
		{
			stage.Refresh();
			if (stage.stageId == stageId)
				MovePosition(stage.selectPosition);
		}
	}
}
