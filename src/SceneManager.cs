using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs the start (sign in, load the player, go to the lobby) and loads the game's scenes.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public enum SceneType
	{
		Lobby,
		Ingame,
		PVP,
	}

	public static SceneManager Instance { get; private set; }

	/// <summary>
	/// True while signing in or changing scene.
	/// </summary>
	public static bool isProcess;

	public LoadingScreen loadingScreen;

	void Awake()
	{
		Instance = this;
		if (loadingScreen == null)
		{
			loadingScreen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
			loadingScreen.transform.parent = transform;
			loadingScreen.gameObject.SetActive(false);
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		PlayerPrefsManager.GetPlayerPrefsData();
		PushManager.init(null);
		SignIn();
	}

	/// <summary>
	/// Signs in with the account of the last sign-in; after a logout (or the first time) as a guest.
	/// </summary>
	void SignIn()
	{
		isProcess = true;
		Manager4Game.Instance.SignIn(PlayerPrefsManager.IsAlreadyLogin() ? PlayerPrefsManager.GetUserType() : User.UserType.guest, (success, error) =>
		{
			if (!success)
			{
				isProcess = false;
				InfoPopup.ShowWarningPopup(error);
				return;
			}

			User.Login(Manager4Game.Instance.user, loaded =>
			{
				isProcess = false;
				if (!loaded)
				{
					ConnectErrorPopup.ShowRetryPopup(SignIn, null);
					return;
				}

				User.UserInfo me = User.myInfo;
				Debug.Log(string.Format("Signed in: {0} (id {1}) Lv.{2}, star {3}, gold {4}, stone {5}, {6} units, {7} items, {8} missions, {9} mails",
					me.fullname, me.id, me.level, me.wealth.star, me.wealth.gold, me.wealth.stone, me.hasUnits.Count, me.hasItems.Count, me.missions.Count, me.messages.Count));
				UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.Lobby.ToString());
			});
		});
	}

	/// <summary>
	/// Back to the start after a logout: signs in again.
	/// </summary>
	public static void LoadLobbySceneToTitle()
	{
		Instance.SignIn();
	}

	public static void LoadIngameScene()
	{
		Instance.StartCoroutine(Instance.LoadStage(SceneType.Ingame));
	}

	public static void LoadPVPScene()
	{
		Instance.StartCoroutine(Instance.LoadStage(SceneType.PVP));
	}

	/// <summary>
	/// Loads the battle scene and, under the loading screen, the selected stage (or PVP match) into
	/// it; then the stage runs.
	/// </summary>
	IEnumerator LoadStage(SceneType sceneType)
	{
		loadingScreen.gameObject.SetActive(true);
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneType.ToString());
		yield return null;
		yield return null;
		StageManager stage = StageManager.Instance;
		yield return stage.StartCoroutine(sceneType == SceneType.PVP ? stage.LoadPvPStageData() : stage.LoadStageData());
		stage.StartStageManager();
		loadingScreen.gameObject.SetActive(false);
	}

	/// <summary>
	/// Changes what the screen shows: the background work first, then the screen's refresh.
	/// </summary>
	public static void ScreenChange(Action backgroundAction, Action uiAction)
	{
		if (backgroundAction != null)
			backgroundAction();
		if (uiAction != null)
			uiAction();
	}

	public static void LoadLobbySceneToMainScreen(Action backgroundAction = null, Action uiAction = null)
	{
		Instance.StartCoroutine(Instance.LoadLobby(LobbyUIManager.LobbyState.Main, backgroundAction, uiAction));
	}

	public static void LoadLobbySceneToGameReady(Action backgroundAction = null, Action uiAction = null)
	{
		Instance.StartCoroutine(Instance.LoadLobby(LobbyUIManager.LobbyState.Ready, backgroundAction, uiAction));
	}

	public static void LoadLobbySceneToWorldMap()
	{
		Instance.StartCoroutine(Instance.LoadLobby(LobbyUIManager.LobbyState.Map, null, null));
	}

	/// <summary>Loads the lobby scene, then opens the screen on it once the lobby is up.</summary>
	IEnumerator LoadLobby(LobbyUIManager.LobbyState state, Action backgroundAction, Action uiAction)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.Lobby.ToString());
		yield return null;
		yield return null;
		if (state != LobbyUIManager.LobbyState.Main)
			LobbyUIManager.SetLobbyState(state);
		ScreenChange(backgroundAction, uiAction);
	}

	/// <summary>Loads the texture atlases of a scene in the language set.</summary>
	public static void LoadAtlasTexture(SceneType sceneType)
	{
		Resources.Load<Texture2D>(string.Format("Atlas/{0}_{1}", sceneType, LangPack.langType));
	}
}
