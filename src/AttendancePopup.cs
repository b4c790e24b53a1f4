using System;

/// <summary>
/// The daily sign-in window: shows how many days the player has signed in.
/// </summary>
public class AttendancePopup : EarthKeeperPopupUI
{
	public void SetPopupInfo(PopupType popupType, int attendanceCount, Action okAction, Action cancelAction)
	{
		base.SetPopupInfo(popupType, string.Empty, attendanceCount.ToString(), string.Empty, string.Empty, okAction, cancelAction);
	}
}
