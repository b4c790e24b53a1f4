/// <summary>
/// The endless round mode's state for this sign-in.
/// </summary>
public static class EFC
{
	/// <summary>
	/// True while the server is settling the mode's season, when it cannot be entered (the player's
	/// stage data says so).
	/// </summary>
	public static bool isCalc;

	/// <summary>
	/// Forgets the mode's state at a sign-out; the next sign-in's stage data sets it again.
	/// </summary>
	public static void ResetInited()
	{
		isCalc = false;
	}
}
