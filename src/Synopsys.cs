/// <summary>
/// The story screens shown between stages; while one is on, equip slots show fixed sample items.
/// </summary>
public static class Synopsys
{
	public static bool showSynopsys;

	/// <summary>
	/// Ends the story screen and goes on to the lobby.
	/// </summary>
	public static void NextSynopsys()
	{
		showSynopsys = false;
		SceneManager.LoadLobbySceneToMainScreen();
	}
}
