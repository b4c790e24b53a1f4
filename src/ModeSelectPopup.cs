/// <summary>
/// The game mode choice window. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class ModeSelectPopup : EarthKeeperPopupUI
{
}
