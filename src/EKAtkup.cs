using UnityEngine;

/// <summary>
/// Attack-up buff; each skill entry adds its power in percent to attack and takes it back when
/// cleared, so stacked skills sum.
/// </summary>
public class EKAtkup : EKUnitStatus
{
	public EKAtkup()
	{

	}

    protected override void _Apply(EKUnitStatusData attribute)
    {
        base._Apply(attribute);
        owner.statusMessage.ShowMessage(EKUnitStatusMessage.MessageType.buff_attack);
        owner.unitObjData.IncreaseParam(EKParamType.Attack, attribute.power);
    }

    protected override void _Clear(EKUnitStatusData attribute)
    {
        owner.unitObjData.DecreaseParam(EKParamType.Attack, attribute.power);
    }
}
