using UnityEngine;

/// <summary>
/// An effect from the EffectObjectPool. Shown, it plays its animation: a looping one stays until it
/// is hidden, another hides itself at the animation's end. Hiding runs the end listener once.
/// </summary>
public class EffectObject : MonoBehaviour
{
	public SpineAnimationManager effectAnimation;
	public bool isLoop = false;

	protected bool m_isShow = false;
	endEventListner m_endEvent;

	public bool isShow { get { return m_isShow; } }

	public virtual void ShowObject(endEventListner eventTrigger = null)
	{
		m_endEvent = eventTrigger;
		m_isShow = true;
		gameObject.SetActive(true);

		// Effects without a spine animation (e.g. DamageEffect) end through their own events.
		if (effectAnimation != null)
		{
			effectAnimation.CrossFadeAuto("animation", isLoop);
			if (isLoop)
				effectAnimation.EndEventTrigger = null;
			else
				effectAnimation.EndEventTrigger = delegate { HideObject(); };
		}
	}

	public virtual void HideObject()
	{
		m_isShow = false;
		gameObject.SetActive(false);

		if (m_endEvent != null)
		{
			endEventListner endEvent = m_endEvent;
			m_endEvent = null;
			endEvent();
		}
	}
}
