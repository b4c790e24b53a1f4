using UnityEngine;

/// <summary>
/// The loading indicator; isEnable while one is on screen.
/// </summary>
public class Loading : MonoBehaviour
{
	static int s_shown;

	public static bool isEnable
	{
		get { return s_shown > 0; }
	}

	void OnEnable()
	{
		s_shown++;
	}

	void OnDisable()
	{
		s_shown--;
	}
}
