using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's missions as rows of the grid, in id order: progress, or the claim button once cleared.
/// </summary>
public class MissionListPopup : EarthKeeperPopupUI
{
	public MissionGrid missionGrid;

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		missionGrid.itemPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/List/MissionObject");
		// Missions whose record has reached the target are marked clear, so their rows show the claim button.
		User.myInfo.GetClearMissions();
		List<int> ids = new List<int>(User.myInfo.missions.Keys);
		ids.Sort();
		missionGrid.UpdateList(ids.ConvertAll(id => User.myInfo.missions[id]), -1, false);
		base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);
	}

	/// <summary>
	/// A claimed reward shows on its row.
	/// </summary>
	protected override void Refresh()
	{
		missionGrid.Refresh();
	}
}
