using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby: the player's wealth at the top, one screen a state under it, and the results the
/// lobby's jobs show.
/// </summary>
public class LobbyUIManager : MonoBehaviour
{
	public enum LobbyState
	{
		Main,
		Map,
		Ready,
		GameStart,
		MyTeam,
		MyHero,
		Tatic,
		Friends,
		Collect,
		CollectGroup,
		Achievement,
		EFC,
		PVP,
		Recruit,
	}

	public static LobbyUIManager Instance { get; private set; }

	// The screens, one a state (the state's index in ShowScreen).
	public UIPanel mainUI;
	public WorldMapScript worldMap;
	public GameReadyUI gameReadyUI;
	public MyTeam myTeamUI;
	public MyHeroUI myHeroUI;
	public TacticsUI taticUI;
	public FriendUI friendsUI;
	public CollectUI collectUI;
	public UIPanel collectGroupUI;
	public UIPanel achievementUI;
	public EFCUI efcUI;
	public PVPUI pvpUI;
	public UIPanel recruitUI;
	/// <summary>On the main screen.</summary>
	public EFCButton efcButton;
	Stack<LobbyState> m_prevStates = new Stack<LobbyState>();

	public LobbyState currentState { get; private set; }

	/// <summary>The wealth bar at the top is this screen's own labels.</summary>
	public LobbyUIManager topMenuUI
	{
		get { return this; }
	}

	public Camera uiCamera;
	public UILabel starLabel;
	public UILabel goldLabel;
	public UILabel stoneLabel;

	void Awake()
	{
		Instance = this;
		efcButton.transform.SetParent(mainUI.transform, false);
	}

	void Start()
	{
		ShowScreen();
		Refresh();
	}

	/// <summary>
	/// Shows the player's data again after a change, on the top bar, the screen shown and the open popups.
	/// </summary>
	public void Refresh()
	{
		Wealth wealth = User.myInfo.wealth;
		starLabel.text = wealth.star.ToString();
		goldLabel.text = wealth.gold.ToString();
		stoneLabel.text = wealth.stone.ToString();
		if (currentState == LobbyState.Main)
			efcButton.RefreshUI();
		else if (currentState == LobbyState.Map)
			worldMap.Refresh(User.myInfo.stage.currentStageId);
		else if (currentState == LobbyState.Collect)
			collectUI.Refresh();
		else if (currentState == LobbyState.Friends)
			friendsUI.Refresh();
		else if (currentState == LobbyState.PVP)
			pvpUI.Refresh();
		else if (currentState == LobbyState.Tatic)
			taticUI.Refresh();
		else if (currentState == LobbyState.EFC)
			efcUI.Refresh();
		EarthKeeperPopupUI.RefreshAll();
	}

	/// <summary>
	/// Only the current state's screen is active; the screens are all awake from the start.
	/// </summary>
	void ShowScreen()
	{
		Component[] screens = { mainUI, worldMap, gameReadyUI, null, myTeamUI, myHeroUI, taticUI, friendsUI, collectUI, collectGroupUI, achievementUI, efcUI, pvpUI, recruitUI };
		for (int i = 0; i < screens.Length; i++)
		{
			bool show = i == (int)currentState;
			if (screens[i] == null || show == screens[i].gameObject.activeSelf)
				continue;
			if (screens[i] == collectUI)
			{
				if (show)
					collectUI.ShowUI();
				else
					collectUI.HideUI();
			}
			else
				screens[i].gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Moves the lobby to a screen; the screen left is remembered for GoBackState.
	/// </summary>
	public static void SetLobbyState(LobbyState state)
	{
		if (Instance.currentState == state)
			return;
		Instance.m_prevStates.Push(Instance.currentState);
		Instance.currentState = state;
		Instance.ShowScreen();
		Instance.Refresh();
	}

	/// <summary>
	/// Back to the screen shown before, or to the main screen.
	/// </summary>
	public void GoBackState()
	{
		currentState = m_prevStates.Count > 0 ? m_prevStates.Pop() : LobbyState.Main;
		ShowScreen();
		Refresh();
	}

	/// <summary>
	/// The lobby's popups by index: 1 shows the unit before and after a level-up or fusion, the
	/// others the player's info.
	/// </summary>
	public void ShowPopup(int index, params object[] param)
	{
		Unit held;
		// A level-up gives the unit as it was: shown as it is now.
		if (index == 1 && param.Length == 1 && param[0] is Unit && User.myInfo.hasUnits.TryGetValue(((Unit)param[0]).id, out held))
			param[0] = held;
		if (index == 1 && param.Length > 0 && param[param.Length - 1] is Entity)
			EarthKeeperPopupUI.ShowStatusPopup((Entity)param[param.Length - 1], null, uiCamera.transform, Vector3.zero);
		else
			EarthKeeperPopupUI.ShowMainNoticePopup(uiCamera.transform);
	}

	public void HidePopup()
	{
		EarthKeeperPopupUI.HidePopup();
	}

	public void ShowMissionPopup()
	{
		EarthKeeperPopupUI.ShowMissionListPopup(uiCamera.transform);
	}

	/// <summary>
	/// The space ship takes the team to the world map.
	/// </summary>
	public void StartSpaceShip()
	{
		SetLobbyState(LobbyState.Map);
	}

	/// <summary>
	/// Shows the units or runes a draw gave, by their names in the language set.
	/// </summary>
	public void ShowRecruitPopup(LornerenData.SlotData slotData, int[] unitIds)
	{
		string[] names = System.Array.ConvertAll(unitIds, id => EKRuneTable.GetData(id) != null ? EKRuneTable.GetData(id).name : UnitTable.GetUnitData(id).name);
		InfoPopup.ShowMessagePopup(LangPack.Get("RecruitResult"), string.Join(", ", names));
	}
}
