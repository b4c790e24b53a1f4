using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The units picked for selling on the My Team screen, with their count.
/// </summary>
public class UnitSellWindow : MonoBehaviour
{
	public UILabel countLabel;

	List<Unit> m_sellUnits = new List<Unit>();

	public void AddSellUnit(Unit unit)
	{
		if (unit != null && !m_sellUnits.Contains(unit))
			m_sellUnits.Add(unit);
		countLabel.text = m_sellUnits.Count.ToString();
	}

	public void RemoveSellUnit(Unit unit)
	{
		m_sellUnits.Remove(unit);
		countLabel.text = m_sellUnits.Count.ToString();
	}
}
