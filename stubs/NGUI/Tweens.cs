// Stand-in for NGUI's tweens: UITweener (played forward or backward over its duration, then runs
// its onFinished delegates once) and TweenPosition (moves transform.localPosition from -> to).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	float m_factor;
	int m_direction;

	/// <summary>Seconds from one end to the other.</summary>
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>Plays from where the tween is toward its end (forward) or its start (backward).</summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1 : -1;
	}

	void Update()
	{
		if (m_direction == 0)
			return;
		m_factor = duration > 0f ? Mathf.Clamp01(m_factor + m_direction * Time.deltaTime / duration) : (m_direction > 0 ? 1f : 0f);
		OnUpdate(m_factor);
		if ((m_direction > 0 && m_factor >= 1f) || (m_direction < 0 && m_factor <= 0f))
		{
			m_direction = 0;
			EventDelegate.Execute(onFinished);
		}
	}

	/// <summary>Applies the tween at factor 0 (start) to 1 (end).</summary>
	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
