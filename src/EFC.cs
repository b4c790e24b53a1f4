/// <summary>
/// The endless round mode's state for this sign-in.
/// </summary>
public static class EFC
{
	static bool s_inited;

	/// <summary>
	/// True while the server is settling the mode's season, when it cannot be entered (the player's
	/// stage data says so).
	/// </summary>
	public static bool isCalc;

	/// <summary>
	/// Forgets the mode's state so the next sign-in loads it again.
	/// </summary>
	public static void ResetInited()
	{
		s_inited = false;
	}
}
