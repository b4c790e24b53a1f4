using UnityEngine;

/// <summary>
/// The hero screen; showUIType is the part it opens on.
/// </summary>
public class MyHeroUI : MonoBehaviour
{
	public enum UIType
	{
		None,
	}

	public static UIType showUIType;
}
