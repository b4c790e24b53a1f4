using UnityEngine;

/// <summary>
/// The half size of the skeleton model on this object, set by the object's creator (MissilePort: 3).
/// </summary>
public class SkeletonRenderSize : MonoBehaviour
{
	public float modelHalfSize;
}
