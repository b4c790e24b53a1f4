/*
 * Drives a pool of BulletObject children for one owner. init binds each bullet to this weapon and
 * to the owner's skin. The Throw, Show and Hit calls each hand the current pool slot a target,
 * then advance a shared index that wraps round the pool. weaponType decides which calls act:
 * throws only for Throw, hits only for any other type, and shows for every type. Attack resolves a
 * hit, either passing a hero or unit owner's skill to UnitObject.HitSkill or applying damage or
 * healing itself to one target or to a camp within attackAreaRange. init and SetAttackInfo should
 * run before Attack, since the attack path reads the owner, range, type and special flag that they
 * set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class WeaponObject : baseObject
{
    public enum WeaponState
    {
        Idle = 0,
        Show,
        Throw,
        End
    }

    public enum WeaponType
    {
        None = -1,
        Effect = 0,     // 무기는 이펙트
        Throw = 1,      // 무기 발사
        Effect_Self = 2,     // 무기 없이 이펙트 재생
    }

    public string decript;
    /// <summary>
    /// Projectiles used in turn. Awake fills this from the children when it is left empty in the
    /// inspector.
    /// </summary>
    public BulletObject[] bulletObjects;
    /// <summary>
    /// Slot of bulletObjects that the next Throw, Show or Hit call uses. Each of those calls
    /// advances it by one modulo the pool length, so with 3 bullets it runs 0, 1, 2, 0.
    /// </summary>
    private int m_bulletIndex = 0;
    public WeaponType weaponType = WeaponType.None;

    private Transform m_cachedTransform = null;

    public TObject ownerObject = null;
    public float weaponSpeed = 10f;
    public float maxRange = 1f;

    /// <summary>
    /// When true, _Attack_Normal takes objectData.specialAttack as the damage base instead of
    /// objectData.attack.
    /// </summary>
    private bool isSpecialWeapon;

    /// <summary>
    /// When this is zero and a target is given, _Attack_Normal hits only that target. Any other
    /// value hits every unit of the chosen camp within this range of the hit x.
    /// </summary>
    private SGuard.CSecureVar<float> se_attackAreaRange = new SGuard.CSecureVar<float>();
    public SoundManager.characterSoundName hitSoundName = SoundManager.characterSoundName.none;
    public SoundManager.characterSoundName throwSoundName = SoundManager.characterSoundName.none;
    public EffectType hitEffectType = EffectType.None;

    public SpineAnimationManager throwEffect;
    public Transform throwEffectTransform = null;

    public AnimationCurve BallisticCurve = new AnimationCurve();

    public float fixedTargetHeight; // 던지는 무기의 타겟 높이를 고정시킨다. (바리캉)
    public float maxHeight;

    public bool isPowerful = false;
    private Lorneren.AttackType m_attackType = Lorneren.AttackType.Nomal;

    private float m_throwTimer = 0f;
    private float m_throwTime = 0f;
    private float m_throwHeight = 0f;

    /// <summary>
    /// Collects bullets from the children, inactive ones included, only when none were assigned. If
    /// that still finds none, every attack call returns early.
    /// </summary>
    public void Awake()
    {
        if (bulletObjects == null || bulletObjects.Length <= 0)
            bulletObjects = cachedTransform.GetComponentsInChildren<BulletObject>(true);
    }

    /// <summary>
    /// True only when the slot the next call would use is back in Idle. An empty pool gives false.
    /// </summary>
    public bool AvailableAttack()
    {
        if (m_bulletIndex >= bulletObjects.Length)
            return false;

        return bulletObjects[m_bulletIndex].CurrentState == BulletObject.BulletState.Idle;
    }

    /// <summary>
    /// Looks up transform once and reuses it afterwards.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
                m_cachedTransform = transform;

			return m_cachedTransform;
        }
    }

    public float attackAreaRange
    {
        get { return se_attackAreaRange.Get(); }
        private set { se_attackAreaRange.Set(value); }
    }
    public Lorneren.AttackType attackType
    {
        get { return m_attackType; }
        private set { m_attackType = value; }
    }

    /// <summary>
    /// Sets the special flag, area range and attack type that _Attack_Normal reads, so it should
    /// run before Attack.
    /// </summary>
    public void SetAttackInfo( bool isSpecialWeapon, float attackAreaRange, Lorneren.AttackType attackType)
    {
        this.isSpecialWeapon = isSpecialWeapon;
        this.attackAreaRange = attackAreaRange;
        this.attackType = attackType;
    }

    /// <summary>
    /// Binds every bullet to this weapon. Only UnitObject owners pass their skeleton's initial skin
    /// name; other owners pass an empty key.
    /// </summary>
    public void init( TObject ownerObject)
    {
        this.ownerObject = ownerObject;

        string customSkinKey = string.Empty;
        if (ownerObject is UnitObject)      // 주체가 plyaer unit or enemy unit 일경우.
        {
            customSkinKey = ownerObject.modelSkeleton.initialSkinName;
        }


        for (int i = 0; i < bulletObjects.Length; i++)
        {
            bulletObjects[i].SetOwnerWeapon(this, customSkinKey);
        }

        // Moves the throw effect out from under the weapon into the shared weapons container. This
        // is why each throw sets its world position by hand.
        if (throwEffectTransform != null)
        {
            throwEffectTransform.parent = ObjectManager.Instance.weapons;
        }
    }

    /// <summary>
    /// Forwards the pause to all bullets only when the state changes. m_isPause comes from the base
    /// class.
    /// </summary>
    public void SetPause(bool isPause)
    {
        if (m_isPause == isPause)
            return;

        for (int i = 0; i < bulletObjects.Length; ++i)
        {
            bulletObjects[i].SetPause(isPause);
        }
        m_isPause = isPause;
    }

    public override void SetTimeScale(float time)
    {
        // Applies the scale to the weapon itself first, then to every bullet.
        base.SetTimeScale(time);
        for (int i = 0; i < bulletObjects.Length; ++i)
        {
            bulletObjects[i].SetTimeScale(time);
        }
    }

    /// <summary>
    /// Acts only for Throw weapons. It plays the throw effect at the weapon, aims at the target's
    /// centre, and fires the current bullet out to maxRange.
    /// </summary>
    public void ThrowWeapon(TObject targetObject, EKSkillDataWrapper skill = null)
    {
        if (weaponType == WeaponType.Throw)
        {
            if (m_bulletIndex >= bulletObjects.Length)
                return;

            if (throwEffect)
            {
				throwEffectTransform.position = cachedTransform.position;
				throwEffect.CrossFadeAuto("throw", false, 1f);
            }

            Vector3 targetPosition = targetObject.GetCenterPosition();
            if (fixedTargetHeight != 0)
                targetPosition.y = fixedTargetHeight;
            bulletObjects[m_bulletIndex].ThrowWeapon(targetPosition, maxRange, skill);
            m_bulletIndex = ( m_bulletIndex + 1) % bulletObjects.Length;
        }
    }

    /// <summary>
    /// Same as the overload above, but aims at a given point instead of a target's centre.
    /// </summary>
    public void ThrowWeapon( Vector3 targetPosition, EKSkillDataWrapper skill = null)
    {
        if (weaponType == WeaponType.Throw)
        {
            if (m_bulletIndex >= bulletObjects.Length)
                return;

            if (throwEffect)
            {
                throwEffectTransform.position = cachedTransform.position;
				throwEffect.CrossFadeAuto("throw", false, 1f);
            }

            if (fixedTargetHeight != 0)
                targetPosition.y = fixedTargetHeight;
            bulletObjects[m_bulletIndex].ThrowWeapon(targetPosition, maxRange, skill);
            m_bulletIndex = (m_bulletIndex + 1) % bulletObjects.Length;
        }
    }

    /// <summary>
    /// Shows the current bullet at the target's centre whatever the weaponType. The Vector3
    /// overload below passes no target object.
    /// </summary>
    public void ShowWeapon( TObject targetObject, EKSkillDataWrapper skill = null)
    {
        if (m_bulletIndex >= bulletObjects.Length)
            return;

        Vector3 targetPosition = targetObject.GetCenterPosition();

        bulletObjects[m_bulletIndex].ShowBullet(targetObject, targetPosition, skill);
        m_bulletIndex = (m_bulletIndex + 1) % bulletObjects.Length;
    }

    public void ShowWeapon( Vector3 targetPosition, EKSkillDataWrapper skill = null)
    {
        if (m_bulletIndex >= bulletObjects.Length)
            return;

        bulletObjects[m_bulletIndex].ShowBullet(null, targetPosition, skill);
        m_bulletIndex = ( m_bulletIndex + 1) % bulletObjects.Length;
    }

    /// <summary>
    /// Acts only for non-Throw weapons. It drops the hit point to the owner's height, so a target
    /// point (5, 3, 0) with the owner at y 1 becomes (5, 1, 0).
    /// </summary>
    public void HitWeapon(TObject targetObject, Vector3 targetPosition, EKSkillDataWrapper skill = null)
    {
        if (weaponType != WeaponType.Throw)
        {
            if (m_bulletIndex >= bulletObjects.Length)
                return;

            targetPosition.y = ownerObject.cachedTransform.position.y;
            bulletObjects[m_bulletIndex].HitBullet(targetObject, targetPosition, skill);
            m_bulletIndex = (m_bulletIndex + 1) % bulletObjects.Length;
        }
    }

    /// <summary>
    /// Hero and Unit owners send skill hits to UnitObject.HitSkill along with the hit counts. Every
    /// other case, a missing skill included, goes through _Attack_Normal.
    /// </summary>
    public void Attack(TObject targetObject, Vector3 hitPosition, EKSkillDataWrapper skill = null, int hitCnt = 1, int maxhitCnt = 1)
    {
        switch (ownerObject.objType)
        {
            case TObject.ObjectType.Hero:
            case TObject.ObjectType.Unit:
                if (skill == null)
                {
                    _Attack_Normal(targetObject, hitPosition, maxhitCnt);
                }
                else
                {
                    ((UnitObject)ownerObject).HitSkill(skill, targetObject, hitPosition, hitCnt, maxhitCnt);
                }
                break;
            default:
                _Attack_Normal(targetObject, hitPosition, maxhitCnt);
                break;
        }
    }

    private void _Attack_Normal(TObject targetObject, Vector3 hitPosition, int maxhitCnt = 1)
    {
        bool isCritical = false;
        int ownerAttackValue = 0;

        // owner
        if (ownerObject != null && ownerObject.objectData != null)
        {
            // A critical happens when the owner's critical value is at least the Util.Rand(1, 100)
            // roll. With no owner data there is no critical and the attack value stays zero.
            isCritical = ownerObject.objectData.critical >= Util.Rand(1, 100);
            ownerAttackValue = (isSpecialWeapon == true) ? ownerObject.objectData.specialAttack : ownerObject.objectData.attack;
        }

        // attack
        if (attackAreaRange == 0 && targetObject != null)
        {
            // 일반 공격
            switch (attackType)
            {
                case Lorneren.AttackType.Nomal:
                    // Damage is split across hits with integer division: an attack of 105 with
                    // maxhitCnt 2 deals 52 per hit.
                    targetObject.OnDamage(ownerAttackValue / maxhitCnt, isPowerful, false, isCritical);
                    break;
                case Lorneren.AttackType.Heal:
                    // Heal treats the attack value as a percentage of the target's max HP: a value
                    // of 30 on 500 max HP restores 150, rounded to the nearest integer.
                    targetObject.OnRecovery(Mathf.RoundToInt(targetObject.objectData.currentMaxHitPoint * (ownerAttackValue / 100f)));
                    break;
            }

            // Non-Throw weapons place the hit effect on the target's body instead of at
            // hitPosition. It goes a quarter of the model width forward (plus x for the Player
            // camp, minus otherwise) and half the shorter model height up, with random jitter, and
            // z shifts by -100.
            if (weaponType != WeaponType.Throw)
            {
                hitPosition = targetObject.cachedTransform.position;
                float posX = (targetObject.currentCamp == TObject.CampType.Player) ? targetObject.modelScale.x / 4f + Util.Rand(-2, 2) / 10f : -(targetObject.modelScale.x / 4f + Util.Rand(-2, 2) / 10f);
                float posY = Mathf.Min(targetObject.modelScale.y, ownerObject.modelScale.y) / 2f + Util.Rand(-2, 2) / 10f;
                hitPosition.x += posX;
                hitPosition.y += posY;
                hitPosition.z += -100f;
            }

            if (hitEffectType != EffectType.None)
            {
                EffectObjectPool.Instance.ShowObject(hitEffectType, hitPosition, ownerObject);
            }

            if (isCritical == true)
            {
                // Places the critical effect 0.01 further along -z than the hit effect, so the two
                // do not share a depth.
                hitPosition.z -= 0.01f;
                EffectObjectPool.Instance.ShowObject( EffectType.effect_critical, cachedTransform, hitPosition);
            }
        }
        else
        {
            List<TObject> hitObjects = new List<TObject>();

            // 범위 공격
            TObject.CampType hitCamp = TObject.CampType.Player;
            // Damage goes to the camp opposite the owner, and Heal goes to the owner's own camp.
            if (attackType != Lorneren.AttackType.Heal)
            {
                if (ownerObject.currentCamp == TObject.CampType.Player)
                    hitCamp = TObject.CampType.Enemy;
                else
                    hitCamp = TObject.CampType.Player;
            }
            else
                hitCamp = ownerObject.currentCamp;
            // Units are picked around hitPosition.x only, so the incoming hitPosition decides who
            // is hit even for non-Throw weapons.
            hitObjects = ObjectManager.Instance.GetAreaInUnits( hitCamp, attackAreaRange, hitPosition.x);

            for (int i = 0; i < hitObjects.Count; i++)
            {
                switch (attackType)
                {
                    case Lorneren.AttackType.Nomal:
                        hitObjects[i].OnDamage(ownerAttackValue / maxhitCnt, isPowerful, false, isCritical);
                        break;
                    case Lorneren.AttackType.Heal:
                        hitObjects[i].OnRecovery(Mathf.RoundToInt(hitObjects[i].objectData.currentMaxHitPoint * (ownerAttackValue / 100f)));
                        break;
                }
            }

            // The effect follows the target if one is given, otherwise the first unit hit. With
            // neither, the passed hitPosition is kept.
            if (weaponType != WeaponType.Throw)
            {
                if (targetObject != null)
                {
                    hitPosition = targetObject.cachedTransform.position;
                    float posX = (targetObject.currentCamp == TObject.CampType.Player) ? targetObject.modelScale.x / 4f + Util.Rand(-2, 2) / 10f : -(targetObject.modelScale.x / 4f + Util.Rand(-2, 2) / 10f);
                    // Here the y jitter uses Util.Rand(-2, 5), unlike the Rand(-2, 2) used in the
                    // other branches.
                    float posY = Mathf.Min(targetObject.modelScale.y, ownerObject.modelScale.y) / 2f + Util.Rand(-2, 5) / 10f;
                    hitPosition.x += posX;
                    hitPosition.y += posY;
                    hitPosition.z += -100f;

                }
                else if( hitObjects.Count > 0)
                {
                    hitPosition = hitObjects[0].cachedTransform.position;
                    float posX = (hitObjects[0].currentCamp == TObject.CampType.Player) ? hitObjects[0].modelScale.x / 4f + Util.Rand(-2, 2) / 10f : -(hitObjects[0].modelScale.x / 4f + Util.Rand(-2, 2) / 10f);
                    float posY = Mathf.Min(hitObjects[0].modelScale.y, ownerObject.modelScale.y) / 2f + Util.Rand(-2, 2) / 10f;
                    hitPosition.x += posX;
                    hitPosition.y += posY;
                    hitPosition.z += -100f;
                }
            }

            if (hitEffectType != EffectType.None)
            {
                EffectObjectPool.Instance.ShowObject(hitEffectType, hitPosition, ownerObject);
            }

            if (isCritical == true)
            {
                hitPosition.z -= 0.01f;
                EffectObjectPool.Instance.ShowObject( EffectType.effect_critical, cachedTransform, hitPosition);
            }
        }
    }


    /// <summary>
    /// Hides every bullet and parks the throw effect at y 9999 rather than disabling it.
    /// </summary>
    public void HideBullets()
    {
        for (int i = 0; i < bulletObjects.Length; i++)
        {
            bulletObjects[i].HideBullet();
        }

        if (throwEffect)
        {
            throwEffectTransform.position = new Vector3(0f,9999f,0f);
        }
    }

    public void SetDir( BulletObject.BulletDir dir)
    {
        for ( int i = 0; i < bulletObjects.Length; ++i)
        {
            bulletObjects[i].SetDir(dir);
        }
    }
}
