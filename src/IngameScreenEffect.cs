/// <summary>
/// The battle's full-screen effects: spine animations and particle screens.
/// </summary>
public class IngameScreenEffect
{
	public enum SpineDataAssetType
	{
		Result,
		gogo,
		powerup,
		defenseup,
	}

	public enum ScreenEffectType
	{
		Snow,
	}
}
