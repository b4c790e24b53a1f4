using UnityEngine;

/// <summary>
/// Runs the battle at the player's game speed, and stops it while paused.
/// </summary>
public class TimeScaleButton : MonoBehaviour
{
	public static TimeScaleButton Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// The speed button beside changes the speed in play
	void Update()
	{
		if (StageManager.Instance != null && StageManager.Instance.currentState == StageManager.StageState.Play && Time.timeScale != PlayerPrefsManager.GameSpeed)
			ApplySpeed();
	}

	public void ApplySpeed()
	{
		Time.timeScale = PlayerPrefsManager.GameSpeed;
	}

	public void SetPause(bool isPause)
	{
		if (isPause)
			Time.timeScale = 0f;
		else
			ApplySpeed();
	}
}
