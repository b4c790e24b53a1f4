using UnityEngine;

/// <summary>
/// A tactic on the tactics screen.
/// </summary>
public class TacticsObject : MonoBehaviour
{
	public TacticsObjectData tacticsData = new TacticsObjectData();
	public GameObject levelUpEffect;

	/// <summary>
	/// Plays the level-up effect from its start.
	/// </summary>
	public void ShowLevelUpEffect()
	{
		levelUpEffect.SetActive(false);
		levelUpEffect.SetActive(true);
	}
}
