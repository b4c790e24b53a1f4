/*
 * A damage-over-time status: each entry adds its value to a shared per-tick damage, and while the
 * status is entered that damage hits the owner once per second.
 */
using UnityEngine;

public class EKBurn : EKUnitStatus
{
	private float dotDamage = 0f;
	private float m_burnTimer = 0f;
	private float m_prevBurnDamageTime;
	private float m_burnTotalDamage;

	public EKBurn()
	{
	}

	protected override void _Start()
	{
		owner.ShowBurnEffect();

		dotDamage = 0f;
		m_burnTimer = 0f;
	}

	protected override void _Apply(EKUnitStatusData attribute)
	{
		base._Apply(attribute);
		dotDamage += attribute.value;
	}

	protected override void _Clear(EKUnitStatusData attribute)
	{
		dotDamage -= attribute.value;
	}

	public override void Update()
	{
		base.Update();

		m_burnTimer -= Time.deltaTime;
		// The timer starts at zero, so the first tick lands on the first update; damage is
		// floored, e.g. 2.7 deals 2.
		if (m_burnTimer <= 0f)
		{
			owner.OnDamage(Mathf.FloorToInt(dotDamage), false, false, false);
			m_burnTimer = 1f;
		}
	}

	protected override void _End()
	{
		owner.HideBurnEffect();
		dotDamage = 0f;
		base._End();
	}
}
