/// <summary>
/// The lobby's notice window. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class MainNoticePopup : EarthKeeperPopupUI
{
}
