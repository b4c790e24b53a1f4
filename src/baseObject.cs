using UnityEngine;

/// <summary>Base of every object on the battle field: pause and time scale.</summary>
public class baseObject : MonoBehaviour
{
	protected bool m_isPause = false;

	public virtual void SetTimeScale(float time)
	{
	}
}
