/// <summary>
/// The window that explains the star rewards. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class StarRewardPopup : EarthKeeperPopupUI
{
}
