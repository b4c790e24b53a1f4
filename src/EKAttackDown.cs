/*
 * A status that lowers the owner's Attack parameter by each entry's power on apply and adds it
 * back on clear, showing an effect from start to end and a debuff message on each apply.
 */
using UnityEngine;

public class EKAttackDown : EKUnitStatus
{
	public EKAttackDown()
	{

	}

	protected override void _Start()
	{
		owner.ShowAttackDownEffect();
    }

    protected override void _Apply(EKUnitStatusData attribute)
    {
        base._Apply(attribute);
        owner.statusMessage.ShowMessage(EKUnitStatusMessage.MessageType.debuff_attack);
        owner.unitObjData.DecreaseParam(EKParamType.Attack, attribute.power);
    }

    protected override void _Clear(EKUnitStatusData attribute)
    {
        owner.unitObjData.IncreaseParam(EKParamType.Attack, attribute.power);
        
    }

    protected override void _End()
	{
		owner.HideAttackDownEffect();
		base._End();
	}
}
