// The scenes, built in code: no scene files exist, so each scene's root objects are made here and
// registered under the scene's name.
using UnityEngine;

public static class Scenes
{
	/// <summary>Registers the scenes; serverUrl is where the game's requests go.</summary>
	public static void Register(string serverUrl)
	{
		// The start: the game's managers, kept across scenes. SceneManager signs in and loads the lobby.
		Engine.RegisterScene(Program.FirstScene, () =>
		{
			Manager4Game.Instance.SetServerURL(serverUrl);
			new GameObject("SceneManager").AddComponent<SceneManager>();
		});
		// A stage and a PVP match: the battle's managers, the camera, the effect pool and the HUD.
		System.Action battle = () =>
		{
			new GameObject("StageManager").AddComponent<StageManager>();
			new GameObject("ObjectManager").AddComponent<ObjectManager>();
			new GameObject("MapManager").AddComponent<MapManager>();
			new GameObject("EffectObjectPool").AddComponent<EffectObjectPool>();
			Object.Instantiate(Resources.Load<GameObject>("Stage/CameraManObject"));
			Object.Instantiate(Resources.Load<GameObject>("UI/Ingame/IngameUIManager"));
		};
		Engine.RegisterScene(SceneManager.SceneType.Ingame.ToString(), battle);
		Engine.RegisterScene(SceneManager.SceneType.PVP.ToString(), battle);
		// The lobby: its screen, with the player's wealth at the top.
		Engine.RegisterScene(SceneManager.SceneType.Lobby.ToString(), () =>
		{
			Object.Instantiate(Resources.Load<GameObject>("UI/Lobby/LobbyUIManager"));
		});
	}
}
