/*
 * Moves the object's local position along curveX and curveY, offset from originalPosition and
 * scaled by power, over duration seconds. Auto mode starts playing in Start, and other modes wait
 * for Play. Once stops at the end and snaps back to the base position, while the other modes wrap
 * the timer and keep looping.
 */
using UnityEngine;

public class AutoMoveAnimate : MonoBehaviour {

	public enum PlayMode
	{
		Once,
		Auto,
		Loop
	}

	bool m_isPlaying = false;
	public PlayMode m_playMode = PlayMode.Auto;


    public AnimationCurve curveX;
	public float curveXLength = 0f;
    public AnimationCurve curveY;
	public float curveYLength = 0f;
    public float duration = 1.0f;
    public bool isDisappear;

	public float power = 6.0f;

	Transform m_transformObject = null;

	float m_prefixPlaySpeed = 1f;

	Vector3 m_position = Vector3.zero;

	public Vector3 originalPosition;

	Vector3 m_defaultPosition = Vector3.zero;

	public void Awake()
	{
		m_transformObject = transform;
	}

	/// <summary>
	/// Start copies this value into the base position once, so calling this after Start has run
	/// does not move the base.
	/// </summary>
	public void SetOriginalPosition(Vector3 position)
	{
		originalPosition = position;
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
		m_defaultPosition = originalPosition;
		// The working position starts at the base, so an axis no curve moves (z) keeps its value.
		m_position = m_defaultPosition;

		if (m_playMode == PlayMode.Auto) {
			m_isPlaying = true;
		} else if (isDisappear) {
			gameObject.SetActive (false);
		}
	}

	public void Stop()
	{
		if (isDisappear)
			gameObject.SetActive (false);

		m_transformObject.localPosition = m_defaultPosition;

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
                // Each curve is sampled over its own span: with duration 1, timer 0.25 and
                // curveXLength 2 it is read at 0.5, and a value of 0.3 times power 6 moves x by
                // 1.8 from the base. A length of 0 always samples time 0.
                float key = timer / duration;

				if( curveX != null)
				{
					float valueX = curveX.Evaluate(key * curveXLength);
					m_position.x = m_defaultPosition.x + valueX * power;
				}

				if(curveY != null)
				{
					float valueY = curveY.Evaluate(key * curveYLength);
					m_position.y = m_defaultPosition.y + valueY * power;
				}

				m_transformObject.localPosition = m_position;
			}else
			{
		
				if (m_playMode == PlayMode.Once) {
					timer = 0f;

					Stop ();

					
				} else {
					// The timer wraps instead of resetting, so time past the end carries over:
					// timer 1.3 with duration 1 continues at 0.3.
					timer = timer % duration;
					
					float key = timer / duration;
					
					if( curveX != null)
					{
						float valueX = curveX.Evaluate(key * curveXLength);
						m_position.x = m_defaultPosition.x + valueX * power;
					}
					
					if(curveY != null)
					{
						float valueY = curveY.Evaluate(key * curveYLength);
						m_position.y = m_defaultPosition.y + valueY * power;
					}
					
					m_transformObject.localPosition = m_position;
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
