/*
 * Base for world map stage markers, holding the stage id, tap position and mark renderer, lazily
 * cached transform and collider, and empty Refresh and TouchEnd hooks.
 */
using UnityEngine;

public class StageObjectBase : MonoBehaviour {
    public int stageId;
    [HideInInspector]
    public Transform selectObj;
    protected Transform m_cachedTransform;
    protected Collider m_cachedCollider;
    /// <summary>
    /// Fetches transform on first access, or again after the cached reference compares equal to
    /// null.
    /// </summary>
    public Transform cachedTransform
    {
        get {
            if(m_cachedTransform == null)
                m_cachedTransform = transform;

            return m_cachedTransform;
        }
    }
    public Collider cachedCollider
    {
        get {
            if(m_cachedCollider == null)
                m_cachedCollider = GetComponent<Collider>();

            return m_cachedCollider;
        }
    }

    public Vector3 selectPosition;
    protected SpriteRenderer m_rendererMark;
    public virtual void Refresh() { 
    }

    public virtual void TouchEnd() {
    }
}
