/// <summary>
/// The end of a PVP match.
/// </summary>
public class PVPResultScreen : UI_Singleton<PVPResultScreen>
{
	public UILabel resultLabel;

	/// <summary>Shows how the match ended.</summary>
	public void RefreshAnimate()
	{
		resultLabel.text = StageManager.Instance.result.ToString();
	}
}
