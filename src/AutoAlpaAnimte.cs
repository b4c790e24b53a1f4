/*
 * Fades an NGUI widget, or failing that a SpriteRenderer, by evaluating curveAlpha over
 * AnimationTIme after a wait of DelayTime, once or in a loop. Play resets the timers and alpha,
 * Update advances them, and Stop clears them and, with isHide, also hides the object. When syncObj
 * is set, the timer properties read the other object's timers while writes go to this object's
 * fields, so several objects share one timing.
 */
using UnityEngine;

public class AutoAlpaAnimte : MonoBehaviour {


	//같은 오브젝트끼리 애니메이션 타이밍 일치 시키기
	public AutoAlpaAnimte syncObj = null;
	public float animationTImer
	{
		get{
			if (syncObj != null)
				return syncObj.animationTImer;
			
			return m_animationTImer;
		}
		set{ m_animationTImer = value; }
	}
	public float delalyTimer
	{
		get {
			if (syncObj != null)
				return syncObj.delalyTimer;

			return m_delalyTimer; 
		}
		set { m_delalyTimer = value; }
	}

	public float AnimationTIme = 0.0f;
	public float DelayTime = 0.0f;
	float m_animationTImer = 0.0f;
	float m_delalyTimer = 0.0f;

	public bool isHide = false;

	bool m_Init = false;
	bool m_isPlaying = false;
	public bool isAuto = false;

	public bool isRandomDelay = false;
	public int minDelayTime = 0;
	public int maxDelayTime = 0;

	public enum PlayMode
	{
		Loof,
		Once
	}
	public PlayMode m_playMode = PlayMode.Loof;



	public AnimationCurve curveAlpha;

	public UIWidget targetSprite = null;
	public SpriteRenderer spriteRenderer = null;

	Color color;

 	public bool isNoDelay = true;

	bool isNgui = true;

	// Use this for initialization
	public void Awake() {
		if(targetSprite == null)
		{
			targetSprite = GetComponent<UIWidget>();
		}

		if (targetSprite == null && spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer> ();
		}

		if (spriteRenderer != null) {
			color = spriteRenderer.color;
		}
			
		// Alpha goes to the widget when one was found; the SpriteRenderer's colour is cached so
		// only its alpha changes.
		isNgui = targetSprite != null;
		m_Init = true;
	}

	public void OnEnable()
	{
		if (isAuto) {
			Play();
		}
	}

	public void OnDisable()
	{
		if(m_Init)
			Stop ();
	}

	public void Play()
	{
		if(m_Init && !m_isPlaying)
		{
			m_isPlaying = true;

			if(isRandomDelay)
				DelayTime = Util.RandFloat(minDelayTime, maxDelayTime);

			// With isNoDelay the delay timer starts at DelayTime already, so the first Update
			// passes the delay check and the fade begins at once.
			if(isNoDelay)
				delalyTimer = DelayTime;
			else
				delalyTimer = 0f;
			animationTImer = 0f;
			if (isNgui && targetSprite != null) {
				targetSprite.alpha = 0f;
			} else if (spriteRenderer != null) {
				color.a = 0F;
				spriteRenderer.color = color;
			}
			
			if(isHide)
				Util.Active(gameObject);

		}
	}

	public void Stop()
	{
		if (m_Init) {
			m_isPlaying = false;
			animationTImer = 0f;
			delalyTimer = 0f;
			
			if(isHide)
				Util.Deactive(gameObject);

		}
	}

	public void Update()
	{
		if (m_isPlaying) {

			delalyTimer += Time.deltaTime;

			if(delalyTimer > DelayTime)
			{
				animationTImer += Time.deltaTime;

				if (animationTImer < AnimationTIme) {
					// The curve is read on a 0 to 1 range: timer 0.5 of AnimationTIme 2 evaluates
					// it at 0.25.
					float alp = curveAlpha.Evaluate (animationTImer / AnimationTIme);
					if (isNgui && targetSprite != null) {
						targetSprite.alpha = alp;
					} else if (spriteRenderer != null) {
						color.a = alp;
						spriteRenderer.color = color;
					}
				}else
				{
					float alp = curveAlpha.Evaluate (1);
					if (isNgui && targetSprite != null) {
						targetSprite.alpha = alp;
					} else if (spriteRenderer != null) {
						color.a = alp;
						spriteRenderer.color = color;
					}

					animationTImer = 0;

					// Only without isNoDelay does each cycle wait DelayTime again, with a new
					// random delay when isRandomDelay is set; otherwise loops run back to back.
					if(isNoDelay == false)
					{
						delalyTimer = 0f;
						if(isRandomDelay)
							DelayTime = Util.RandFloat(minDelayTime,maxDelayTime);
					}

					if(m_playMode == PlayMode.Once)
					{
						Stop();
					}
				}

			}
		}
	}

	public bool IsPlaying{
		get{ return m_isPlaying; }
	}
}
