/// <summary>
/// The PVP class window. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class PVPClassPopup : EarthKeeperPopupUI
{
}
