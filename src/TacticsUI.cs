using UnityEngine;

/// <summary>
/// The tactics screen: one TacticsObject a tactic, in the order of TacticsObjectData.TacticsType.
/// </summary>
public class TacticsUI : MonoBehaviour
{
	public TacticsObject[] tacticsObjects;

	void Awake()
	{
		for (int i = 0; i < tacticsObjects.Length; i++)
			tacticsObjects[i].tacticsData.tacticsType = (TacticsObjectData.TacticsType)i;
	}

	public void Refresh()
	{
		foreach (TacticsObject tacticsObject in tacticsObjects)
			tacticsObject.Refresh();
	}
}
