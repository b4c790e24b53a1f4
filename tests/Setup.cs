using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time, each from Engine.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
	protected EngineTest()
	{
		Engine.Reset();
	}

	protected static T Make<T>(string name = "test") where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}

/// <summary>
/// Tests against the game server stand-in: one server for the run, and each test signs in as a new
/// guest, so each starts from the seed player.
/// </summary>
public abstract class ServerTest : EngineTest
{
	protected static readonly GameServerStub.GameServer server = GameServerStub.GameServer.Start();

	protected ServerTest()
	{
		Config.BASE_URL = server.Url;
		GameConfig.Instance.Init();
	}

	protected static void SignIn()
	{
		bool? loaded = null;
		User.Login(new Manager4Game.UserInfo { id = System.Guid.NewGuid().ToString(), token = "", userType = User.UserType.guest }, ok => loaded = ok);
		Assert.True(Engine.RunUntil(() => loaded != null));
		Assert.True(loaded.Value);
	}

	/// <summary>The lobby screen, as its scene has it.</summary>
	protected static LobbyUIManager OpenLobby()
	{
		return ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/Lobby/LobbyUIManager"))).GetComponent<LobbyUIManager>();
	}

	/// <summary>The warning or message on screen, or null.</summary>
	protected static string ShownMessage()
	{
		InfoPopup popup = UnityEngine.Object.FindObjectOfType<InfoPopup>();
		return popup != null ? popup.descLabel.text : null;
	}

	/// <summary>Runs frames until the request's callback has come.</summary>
	protected static JSONObject Wait(System.Action<JSON.CallbackJSON> request)
	{
		JSONObject reply = null;
		bool done = false;
		request((status, data) => { reply = data; done = true; });
		Assert.True(Engine.RunUntil(() => done));
		return reply;
	}
}
