/// <summary>
/// The end of a PVP match.
/// </summary>
public class PVPResultScreen : UI_Singleton<PVPResultScreen>
{
}
