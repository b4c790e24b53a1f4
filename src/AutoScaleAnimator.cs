/*
 * Scales the object's local scale by curve values relative to originalScale over duration seconds.
 * With isScaleSame, curveX drives all three axes; otherwise each axis has its own curve. Auto mode
 * plays from Start, Once stops at the end and restores the base scale, and the other modes restart
 * from zero.
 */
using UnityEngine;

public class AutoScaleAnimator : MonoBehaviour {

	public enum PlayMode
	{
		Once,
		Auto,
		Loop
	}

	bool m_isPlaying = false;
	public PlayMode m_playMode = PlayMode.Auto;


    public AnimationCurve curveX;
	public float curveXLength = 1;
    public AnimationCurve curveY;
	public float curveYLength = 1;
    public AnimationCurve curveZ;
	public float curveZLength = 1;
    public float duration = 1.0f;
    public bool isDisappear;
	public bool isScaleSame = false;

	Transform m_transformObject = null;

	Vector3 m_scale = Vector3.one;
	float m_prefixPlaySpeed = 1f;

	Vector3 m_position = Vector3.zero;
	public Vector3 originalScale;

	Vector3 m_defaultScale = Vector3.zero;

	public void Awake()
	{
		m_transformObject = transform;
	}

	public UISprite targetSprite;
    float timer;

	public void Play(string name = "")
	{
		if (name != string.Empty && targetSprite != null)
		{
			targetSprite.spriteName = name;
			targetSprite.MakePixelPerfect();
		}

		isPause = false;
		m_isPlaying = true;
		timer = 0f;
		gameObject.SetActive(true);
        if (isDisappear)
            gameObject.SetActive(true);
	}

	public void Start()
	{
		m_defaultScale = originalScale;
		// Zero components become 0.0001, so the base scale never has a zero axis.
		m_defaultScale.Set (originalScale.x != 0? originalScale.x : 0.0001f, originalScale.y != 0? originalScale.y : 0.0001f, originalScale.z != 0? originalScale.z : 0.0001f);

		if (m_playMode == PlayMode.Auto) {
			m_isPlaying = true;
		} else if (isDisappear) {
			gameObject.SetActive (false);
		}

		m_position = m_transformObject.localPosition;
	}

	public void Stop()
	{
		if (isDisappear)
			gameObject.SetActive (false);

		m_transformObject.localScale = m_defaultScale;

		m_isPlaying = false;
		isPause = false;
	}

	bool isPause;
	public void Pause(bool isPause)
	{
		if (m_isPlaying)
			this.isPause = isPause;
	}

	public void Update()
	{
		if (m_isPlaying && isPause == false) {

			timer += Time.deltaTime * m_prefixPlaySpeed;

			if(timer < duration)
			{
                // key runs from 0 to 1 and is stretched by each curve's length; with originalScale
                // (1,2,1) and a curve value of 0.5, the uniform case gives (0.5,1,0.5).
                float key = timer / duration;

				if(isScaleSame)
				{
					float valueX = curveX.Evaluate(key * curveXLength);
					m_scale.Set(m_defaultScale.x * valueX, m_defaultScale.y * valueX, m_defaultScale.z * valueX);
				}else
				{
					float valueX = curveX.Evaluate(key * curveXLength);
					float valueY = curveY.Evaluate(key * curveYLength);
					float valueZ = curveZ.Evaluate(key * curveZLength);
					m_scale.Set(m_defaultScale.x * valueX, m_defaultScale.y * valueY, m_defaultScale.z * valueZ);
				}

				// A curve value of 0 would give a zero axis, so it is replaced by 0.0001, as in
				// Start.
				m_scale.Set(m_scale.x != 0? m_scale.x:0.0001f, m_scale.y != 0? m_scale.y:0.0001f, m_scale.z != 0? m_scale.z:0.0001f);
				m_transformObject.localScale = m_scale;
			}else
			{
				// The timer resets without writing a frame, so a looping cycle restarts at key 0
				// on the next Update.
				timer = 0f;

				if (m_playMode == PlayMode.Once) {

					Stop ();

					
				} 
			}

		}
	}


	public bool IsPlaying{
		get{ return m_isPlaying; }
	}

	public float PrefixPlaySpeed {
		set {
			m_prefixPlaySpeed = value;
		}
	}
}
