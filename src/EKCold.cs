/*
 * Turns the owner's cold state on when the status starts and off when it ends; entries add no
 * effect of their own.
 */
using UnityEngine;

public class EKCold : EKUnitStatus
{
	public EKCold()
	{

	}

	protected override void _Start()
	{

		owner.Cold();

    }

    protected override void _Apply(EKUnitStatusData attribute)
    {
        base._Apply(attribute);

    }

    protected override void _Clear(EKUnitStatusData attribute)
    {


    }

	protected override void _End()
	{

		owner.EndCold();

		base._End();
	}
}
