using UnityEngine;

/// <summary>
/// Runs the start (sign in, load the player, go to the lobby) and loads the game's scenes.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public enum SceneType
	{
		Lobby,
	}

	public static SceneManager Instance { get; private set; }

	/// <summary>
	/// True while signing in or changing scene.
	/// </summary>
	public static bool isProcess;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		PlayerPrefsManager.GetPlayerPrefsData();
		SignIn();
	}

	void SignIn()
	{
		isProcess = true;
		Manager4Game.Instance.SignIn(PlayerPrefsManager.GetUserType(), (success, error) =>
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
}
