using UnityEngine;

/// <summary>
/// A number drawn from a sheet of digits: digit d is the sheet's cell at offsets[d].
/// </summary>
public class UINumberLabel : UIWidget
{
	public Vector2[] offsets;

	/// <summary>
	/// The sheet cells drawn, the highest digit first.
	/// </summary>
	Vector2[] m_cells = new Vector2[0];

	public void SetAlpha(float value)
	{
		alpha = value;
	}

	public void SetValue(int value)
	{
		string digits = value.ToString();
		m_cells = new Vector2[digits.Length];
		for (int i = 0; i < digits.Length; i++)
			m_cells[i] = offsets[digits[i] - '0'];
	}
}
