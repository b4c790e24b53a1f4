using UnityEngine;

/// <summary>
/// Shared helpers.
/// </summary>
public static class Util
{
	/// <summary>
	/// A float in [min, max) from the game's Well512 sequence.
	/// </summary>
	public static float RandFloat(float min, float max)
	{
		return min + (max - min) * (Well512.Next() / 4294967296f);
	}

	public static void Active(GameObject go)
	{
		if (go != null)
			go.SetActive(true);
	}

	public static void Deactive(GameObject go)
	{
		if (go != null)
			go.SetActive(false);
	}
}
