/// <summary>
/// The credits window. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class CreditPopup : EarthKeeperPopupUI
{
}
