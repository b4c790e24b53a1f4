using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's notice window: the player's mail as rows of the grid, in id order; a claimed mail
/// leaves the list.
/// </summary>
public class MainNoticePopup : EarthKeeperPopupUI
{
	public ListGridBase messageGrid;

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		messageGrid.itemPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/List/MessageObject");
		messageGrid.setData(Messages(), 0);
		base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);
	}

	protected override void Refresh()
	{
		messageGrid.UpdateData(Messages());
	}

	static List<ListDataBase> Messages()
	{
		List<int> ids = new List<int>(User.myInfo.messages.Keys);
		ids.Sort();
		return ids.ConvertAll(id => (ListDataBase)User.myInfo.messages[id]);
	}
}
