using UnityEngine;

/// <summary>
/// Damage-reduction buff; each skill entry takes its power in percent off the damage the unit
/// takes, and gives it back when cleared.
/// </summary>
public class EKReduceDamage : EKUnitStatus
{
	public EKReduceDamage()
	{

	}

    protected override void _Apply(EKUnitStatusData attribute)
    {
        base._Apply(attribute);
        owner.statusMessage.ShowMessage(EKUnitStatusMessage.MessageType.buff_defense);
        owner.unitObjData.IncreaseParam(EKParamType.Armor, attribute.power);
    }

    protected override void _Clear(EKUnitStatusData attribute)
    {
        owner.unitObjData.DecreaseParam(EKParamType.Armor, attribute.power);
    }
}
