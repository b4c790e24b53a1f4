/*
 * Lowers the owner's MoveSpeed by each entry's power and adds it back on clear.
 */
using UnityEngine;

public class EKSlow : EKUnitStatus
{
	public EKSlow()
	{

	}

	protected override void _Start()
	{
		owner.StartSlowEffect();
	}

	protected override void _Apply(EKUnitStatusData attribute)
    {
        base._Apply(attribute);
        owner.statusMessage.ShowMessage(EKUnitStatusMessage.MessageType.debuff_movespeed);
        owner.unitObjData.DecreaseParam(EKParamType.MoveSpeed, attribute.power);
        // Animation speed is reapplied after every MoveSpeed change, here and in _Clear, so
        // animation follows the new speed.
        owner.ApplyAnimationSpeed();
    }

    protected override void _Clear(EKUnitStatusData attribute)
    {
        owner.unitObjData.IncreaseParam(EKParamType.MoveSpeed, attribute.power);
        owner.ApplyAnimationSpeed();
    }

    protected override void _End()
    {
		owner.EndSlowEffect();
        
        base._End();
	}
}
