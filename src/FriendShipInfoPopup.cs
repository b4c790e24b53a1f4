/// <summary>
/// The window that explains friendship points. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class FriendShipInfoPopup : EarthKeeperPopupUI
{
}
