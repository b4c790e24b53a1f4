using UnityEngine;

/// <summary>
/// The lobby screen: the player's wealth at the top, and the results the lobby's jobs show.
/// </summary>
public class LobbyUIManager : MonoBehaviour
{
	public static LobbyUIManager Instance { get; private set; }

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
	/// Shows the units a draw gave.
	/// </summary>
	public void ShowRecruitPopup(LornerenData.SlotData slotData, int[] unitIds)
	{
		InfoPopup.ShowMessagePopup(LangPack.Get("RecruitResult"), string.Join(", ", unitIds));
	}
}
