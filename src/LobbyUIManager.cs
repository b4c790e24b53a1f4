using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby screen: the player's wealth at the top, and the results the lobby's jobs show.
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

	public GameReadyUI gameReadyUI;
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
	}

	void Start()
	{
		Refresh();
	}

	/// <summary>
	/// Shows the player's data again after a change.
	/// </summary>
	public void Refresh()
	{
		Wealth wealth = User.myInfo.wealth;
		starLabel.text = wealth.star.ToString();
		goldLabel.text = wealth.gold.ToString();
		stoneLabel.text = wealth.stone.ToString();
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
		Instance.Refresh();
	}

	/// <summary>
	/// Back to the screen shown before, or to the main screen.
	/// </summary>
	public void GoBackState()
	{
		currentState = m_prevStates.Count > 0 ? m_prevStates.Pop() : LobbyState.Main;
		Refresh();
	}

	/// <summary>
	/// The lobby's popups by index: 1 shows the unit before and after a level-up or fusion, the
	/// others the player's info.
	/// </summary>
	public void ShowPopup(int index, params object[] param)
	{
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
	/// Shows the units a draw gave.
	/// </summary>
	public void ShowRecruitPopup(LornerenData.SlotData slotData, int[] unitIds)
	{
		InfoPopup.ShowMessagePopup(LangPack.Get("RecruitResult"), string.Join(", ", unitIds));
	}
}
