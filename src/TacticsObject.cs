using UnityEngine;

/// <summary>
/// A tactic on the tactics screen: its level and the gold price of its next level; pressed, it is raised.
/// </summary>
public class TacticsObject : MonoBehaviour
{
	public TacticsObjectData tacticsData = new TacticsObjectData();
	public GameObject levelUpEffect;
	public UILabel levelLabel;
	public UILabel priceLabel;

	/// <summary>The player's level of the tactic.</summary>
	public int level
	{
		get { return User.myInfo.tactics[(int)tacticsData.tacticsType]; }
	}

	/// <summary>Gold for the next level, as the server takes it; 0 at the top level.</summary>
	public int price
	{
		get { return level < GameStatusTable.tacticsPrice.Length ? GameStatusTable.tacticsPrice[level] : 0; }
	}

	/// <summary>
	/// Plays the level-up effect from its start.
	/// </summary>
	public void ShowLevelUpEffect()
	{
		levelUpEffect.SetActive(false);
		levelUpEffect.SetActive(true);
	}

	public void Refresh()
	{
		levelLabel.text = level.ToString();
		priceLabel.text = price > 0 ? price.ToString() : string.Empty;
	}

	public void OnClickButton()
	{
		UIMessageManager.SendUIMessage(UIMessageID.UpgradeTactics, new object[] { this, price });
	}
}
