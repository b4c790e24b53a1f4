/*
 * Moves a train along local x and loops it: past mapSize plus 3 units it stops, waits delayTime
 * seconds, then restarts 3 units before the start and plays its sound. StartMove must come first
 * to set the map size, and Stop freezes it where it is.
 */
using UnityEngine;

public class TrainObject : MonoBehaviour
{
	float m_mapSize;

	public float speed;
	
	bool 			mMove			= false;
	
	public float	delayTime		= 5f;
	
	private bool m_isStart			= false;

	private float delayTimer		= 0f;
	private float m_repositionDistance = 3f;

	protected Transform 	m_cachedTransform		= null;
	
	public bool isMove
	{
		get{ return mMove;}
	}

	public Transform cachedTransform
	{
		get
		{
			if(m_cachedTransform == null)
			{
				m_cachedTransform = this.transform;
			}
			return m_cachedTransform;
		}
	}

	public void StartMove(float mapSize)
	{
		m_isStart 	= true;
		m_mapSize = mapSize;
		Restart();
	}

	public void Restart()
	{
		PlayTrainSound();
		mMove = true;
		
		delayTimer = 0;
		
		if(cachedTransform.localPosition.x > m_mapSize + m_repositionDistance)
		{
			// An overshoot carries over: with map 20, x 23.4 restarts at -3 + 0.4 = -2.6.
			cachedTransform.localPosition = new Vector3(-m_repositionDistance + (cachedTransform.localPosition.x - (m_mapSize + m_repositionDistance)),cachedTransform.localPosition.y,cachedTransform.localPosition.z);
		}
		else
		{
			cachedTransform.localPosition = new Vector3(-m_repositionDistance, cachedTransform.localPosition.y,cachedTransform.localPosition.z);
		}
	}

	public void PlayTrainSound()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.train.ToString(), false);
	}
	
	public void Stop()
	{
		m_isStart = false;
	}

	void Update()
	{
		if(m_isStart == true)
		{
			if(mMove)
			{
				cachedTransform.Translate(new Vector3(speed * Time.deltaTime,0f,0f));
	
				if(cachedTransform.localPosition.x > m_mapSize + m_repositionDistance)
				{
					mMove = false;
				}
			}
			else
			{
				// Counts the pause only while stopped; Restart resets it to 0.
				delayTimer += Time.deltaTime;
				
				if(delayTimer >= delayTime)
				{
					Restart();
				}
			}
		}
	}
}
