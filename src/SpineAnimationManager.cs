using System;
using UnityEngine;

/// <summary>
/// Plays the animations of the SkeletonAnimation on this object; its spine events go to
/// EventTrigger (name, int value) and each completion of an animation to EndEventTrigger.
/// </summary>
[RequireComponent(typeof(Spine.Unity.SkeletonAnimation))]
public class SpineAnimationManager : MonoBehaviour
{
	Spine.Unity.SkeletonAnimation m_skeletonAnimation = null;
	Spine.TrackEntry m_currentTrack = null;
	float m_timeScale = 1f;
	bool m_isPause = false;

	public Action<string, int> EventTrigger;
	public Action EndEventTrigger;

	/// <summary>The track entry of the last animation played.</summary>
	public Spine.TrackEntry currentTrack
	{
		get { return m_currentTrack; }
	}

	Spine.Unity.SkeletonAnimation skeletonAnimation
	{
		get
		{
			if (m_skeletonAnimation == null)
				m_skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
			return m_skeletonAnimation;
		}
	}

	public bool AvailableAnimtion(string animationName)
	{
		return skeletonAnimation.skeleton.Data.FindAnimation(animationName) != null;
	}

	/// <summary>
	/// Starts the animation on the track at the given speed, replacing what the track played.
	/// </summary>
	public void CrossFadeAuto(string animationName, bool loop = false, float speed = 1f, int track = 0)
	{
		m_currentTrack = skeletonAnimation.state.SetAnimation(track, animationName, loop);
		m_currentTrack.timeScale = speed;
		m_currentTrack.Event += OnEvent;
		m_currentTrack.Complete += OnComplete;
	}

	void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (EventTrigger != null)
			EventTrigger(e.Data.Name, e.Int);
	}

	void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (EndEventTrigger != null)
			EndEventTrigger();
	}

	public void Play(float timeScale)
	{
		m_isPause = false;
		SetTimeScale(timeScale);
	}

	public void Pause()
	{
		m_isPause = true;
		SetTimeScale(m_timeScale);
	}

	/// <summary>The speed of the whole skeleton; it stays 0 while paused.</summary>
	public void SetTimeScale(float timeScale)
	{
		m_timeScale = timeScale;
		skeletonAnimation.timeScale = m_isPause ? 0f : timeScale;
	}

	public void Stop()
	{
		skeletonAnimation.state.ClearTracks();
	}

	/// <summary>
	/// Stops the animation and drops both handlers, so a reused object starts clean.
	/// </summary>
	public void SetStop()
	{
		Stop();
		EventTrigger = null;
		EndEventTrigger = null;
	}
}
