/*
 * Animates a time value in seconds and writes it to separate hour, minute, second and hundredths
 * labels, any of which may be left unassigned. ChangeTimer records a start and a target and starts
 * playback. Update then interpolates linearly from prevValue to nextValue over the animation time,
 * scaled by the play speed, and goes idle once the timer passes that time. setTimerUI(float) jumps
 * straight to a value, and setTimerUI() only redraws currentValue.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TimerUI : MonoBehaviour
{
	[SerializeField] public UILabel		hourLabel;
	[SerializeField] public UILabel		minuteLabel;
	[SerializeField] public UILabel		secondLabel;
	
	[SerializeField] public UILabel		msLabel;

	public float CurrentValue 	{ 	get{ return currentValue; }		}
	public float NextValue 		{ 	get{ return nextValue; } 		}

	public bool IsChangeValue	{ 	get{ return m_isChangeValue;} 	}
	public float GameFinissIncreaseNumberAnimationTime { get{ return m_gameFinissIncreaseNumberAnimationTime; } set{ m_gameFinissIncreaseNumberAnimationTime = value; } }

	public float PrefixPlaySpeed { set{ m_prefixPlaySpeed = value;} }

	private float prevValue = 0;
	private float currentValue = 0;
	private float nextValue = 0;
	
	private bool  m_isChangeValue						= false;
	private float m_gameFinissIncreaseNumberAnimationTimer 	= 0.0f;
	private float m_gameFinissIncreaseNumberAnimationTime 	= 0.7f;

	private float m_prefixPlaySpeed						= 1.0f;

	public bool IsPlaying { get{ return m_isPlaying; } }
	private bool m_isPlaying = false;
	public void Update()
	{
		if(m_isPlaying == true && m_isChangeValue == true)
		{
			// The first frame after ChangeTimer only advances the timer and does not redraw.
			if(m_gameFinissIncreaseNumberAnimationTimer == 0.0f)
			{
				m_gameFinissIncreaseNumberAnimationTimer += Time.deltaTime * m_prefixPlaySpeed;
			}
			else if(m_gameFinissIncreaseNumberAnimationTimer < m_gameFinissIncreaseNumberAnimationTime)
			{
				m_gameFinissIncreaseNumberAnimationTimer += Time.deltaTime * m_prefixPlaySpeed;
				
				// Example: with time 0.7 and the timer at 0.35, timeTerm is 0.5, so going from 10
				// to 30 shows 20. The clamp keeps an overshooting last step from passing
				// nextValue.
				float timeTerm = m_gameFinissIncreaseNumberAnimationTimer / m_gameFinissIncreaseNumberAnimationTime;
				
				if(timeTerm > 1f)
					timeTerm = 1f;
				
				currentValue = prevValue + ((nextValue - prevValue) * timeTerm);
				
				setTimerUI();
			}
			else
			{
				// Snaps to the exact target and clears both flags so that Update stops doing work.
				currentValue = nextValue;
				setTimerUI();

				m_isChangeValue = false;
				m_isPlaying		= false;
			}
		}
	}

	/// <summary>
	/// Does nothing unless a ChangeTimer is pending; it also reactivates the GameObject.
	/// </summary>
	public void Play()
	{
		if(m_isChangeValue == false)
			return;
		
		m_isPlaying = true;
		
		gameObject.SetActive(true);
	}
	
	public void Stop()
	{
		m_isPlaying = false;
	}

	public void setTimerUI(float timer)
	{
		nextValue = timer;
		prevValue = currentValue;
		
		currentValue = nextValue;
		// Ends a running ChangeTimer animation, which would overwrite the jump.
		m_isChangeValue = false;
		
		setTimerUI();
	}
	
	public void ChangeTimer(float value)
	{
		// When the value is already the target of a running change, or equals the shown value
		// while idle, the code only redraws, so a running animation is not restarted.
		if((m_isChangeValue && nextValue == value) || (!m_isChangeValue && currentValue == value))
		{
			setTimerUI();
			
			return;
		}

		nextValue = value;
		prevValue = currentValue;
		m_isChangeValue = true;
		// Interpolation restarts from the value currently shown, so a change issued mid-animation
		// continues from where the display is.
		m_gameFinissIncreaseNumberAnimationTimer = 0.0f;

		m_isPlaying = true;
	}

	public void ChangeTimer(float value, float time)
	{
		if((m_isChangeValue && nextValue == value) || (!m_isChangeValue && currentValue == value))
		{
			setTimerUI();
			return;
		}
		
		nextValue = value;
		prevValue = currentValue;
		m_isChangeValue = true;
		m_gameFinissIncreaseNumberAnimationTimer = 0.0f;

		// Unlike the one-argument overload, this replaces the animation time for later calls as
		// well.
		m_gameFinissIncreaseNumberAnimationTime = time;

		m_isPlaying = true;
	}

	public void SetAnimationTime(float time)
	{
		m_gameFinissIncreaseNumberAnimationTime = time;
	}

	/// <summary>
	/// Draws zeros and cancels any pending change; nextValue keeps its old target.
	/// </summary>
	public void ResetText()
	{
		prevValue = 0;
		currentValue = 0;
		setTimerUI();
		m_isChangeValue = false;
	}
	
	public void setTimerUI()
	{
		// currentValue is in seconds; 3725.5 shows 01:02:05 with 50 hundredths.
		int totalSeconds = Mathf.FloorToInt(currentValue);
		
		int hour = 0;
		int minute = 0;
		int second = 0;
		
		// Hundredths come from the fractional part: 3725.57 gives 372557 % 100 = 57.
		int msecond = Mathf.FloorToInt(currentValue * 100) % 100;
		if(hourLabel != null )
		{
			hour = Mathf.FloorToInt(Mathf.FloorToInt(totalSeconds / 60) / 60);
			hourLabel.text = string.Format("{0:d2}", hour);
		}
		
		if(minuteLabel != null)
		{
			// Hour and minute stay 0 when their labels are missing, so without an hour label 3725
			// seconds shows 62 minutes.
			minute = Mathf.FloorToInt(((totalSeconds - (hour * 60 * 60))/ 60));
			minuteLabel.text = string.Format("{0:d2}", minute);
		}
		
		if(secondLabel != null)
		{
			second = Mathf.FloorToInt((totalSeconds - (hour * 60 * 60)) - (minute * 60));
			secondLabel.text = string.Format("{0:d2}", second);
		}
		
		if(msLabel != null)
		{
			msLabel.text = string.Format("{0:d2}", msecond);
		}
	}
}
