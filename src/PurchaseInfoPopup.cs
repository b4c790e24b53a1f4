/// <summary>
/// The purchase terms window. Opened with no data: the base SetPopupInfo fills it.
/// </summary>
public class PurchaseInfoPopup : EarthKeeperPopupUI
{
}
