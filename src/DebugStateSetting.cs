/*
 * Debug MonoBehaviours: one copies the inspector-set r, g, b and a values onto a Spine skeleton's
 * color every frame, and the other looks up the unit and base camp components on the same
 * GameObject in Start.
 */
using UnityEngine;

public class DebugSpineSkeletonColor : MonoBehaviour
{
    Spine.Unity.SkeletonAnimation skeleton;

    public float r = 1.0f;
    public float g = 1.0f;
    public float b = 1.0f;
    public float a = 1.0f;

    // Use this for initialization
    void Start ()
    {
        // This is null when the GameObject has no SkeletonAnimation, and then Update does nothing.
        skeleton = GetComponent<Spine.Unity.SkeletonAnimation>();
	}

    // Update is called once per frame
    void Update ()
    {
        // Writing the values every frame shows inspector edits at once and replaces any color set
        // earlier in the frame.
        if (skeleton != null)
        {
            skeleton.skeleton.R = r;
            skeleton.skeleton.G = g;
            skeleton.skeleton.B = b;
            skeleton.skeleton.A = a;
        }
    }
}

public class DebugUnitStateSetter : MonoBehaviour
{
    UnitObject m_unitObject = null;
    BaseCampObject m_baseObject = null;

    public int lv;
    public int currentHP;
    public int currentMaxHP;

    public int HP;
    public int Attack;
    public float AttackSpeed;
    public float AttackRange;
    public float AttackAreaRange;
    public int SpecialAttackRate;
    public int SpecialAttack;
    public float SpecialAttackRange;
    public float SpecialAttackAreaRange;
    public float MoveSpeed;
    public bool ApplyStatus;

    public GameObject targetObject;
    public bool isDie;

    void Start()
    {
        m_unitObject = GetComponent<UnitObject>();
        m_baseObject = GetComponent<BaseCampObject>();
    }

    void Update()
    {
    }
}
