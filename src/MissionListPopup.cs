using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Lists the player's missions, one line each, in id order.
/// </summary>
public class MissionListPopup : EarthKeeperPopupUI
{
	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		StringBuilder builder = new StringBuilder();
		if (User.myInfo != null)
		{
			List<int> ids = new List<int>(User.myInfo.missions.Keys);
			ids.Sort();
			foreach (int id in ids)
			{
				Mission mission = User.myInfo.missions[id];
				if (builder.Length > 0)
				{
					builder.Append('\n');
				}
				builder.Append(string.Format(LangPack.Get(string.Format("Mission_{0}", mission.type.ToString())), mission.target));
			}
		}
		base.SetPopupInfo(popupType, titleText, builder.ToString(), iconSpriteName, IconText, okAction, cancelAction);
	}
}
