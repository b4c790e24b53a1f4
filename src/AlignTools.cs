using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays its items out in a row along local x: neighbouring items stand margin apart, and the row
/// is placed by defaultAlign around this object's origin. Inactive items are left out.
/// </summary>
public class AlignTools : MonoBehaviour
{
	public enum Align
	{
		Left,
		Center,
		Right,
	}

	public List<AlignItem> AlignItems = new List<AlignItem>();
	/// <summary>
	/// Distance between the origins of neighbouring items.
	/// </summary>
	public float margin;
	public Align defaultAlign = Align.Center;

	public void SetAllign()
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < AlignItems.Count; i++)
		{
			if (AlignItems[i] != null && AlignItems[i].gameObject.activeSelf)
			{
				items.Add(AlignItems[i].transform);
			}
		}

		// Left starts the row at the origin, Right ends it there, Center puts its middle there
		float start = 0f;
		float length = margin * (items.Count - 1);
		if (defaultAlign == Align.Center)
		{
			start = -length * 0.5f;
		}
		else if (defaultAlign == Align.Right)
		{
			start = -length;
		}

		for (int i = 0; i < items.Count; i++)
		{
			Vector3 position = items[i].localPosition;
			position.x = start + margin * i;
			items[i].localPosition = position;
		}
	}
}
