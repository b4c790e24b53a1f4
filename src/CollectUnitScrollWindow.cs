using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The collection's list: every unit that can be drawn, and the one picked.
/// </summary>
public class CollectUnitScrollWindow : MonoBehaviour
{
	public List<UnitData> items = new List<UnitData>();
	public Entity mainSelectItem;

	public void ShowUI()
	{
		gameObject.SetActive(true);
		Refresh();
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
	}

	public void Refresh()
	{
		items.Clear();
		foreach (UnitData unitData in UnitTable.playerUnitDataList.Values)
		{
			if (unitData.isDrawUnit)
				items.Add(unitData);
		}
	}
}
