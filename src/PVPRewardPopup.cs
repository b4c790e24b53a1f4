/// <summary>
/// The PVP season reward window. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class PVPRewardPopup : EarthKeeperPopupUI
{
}
