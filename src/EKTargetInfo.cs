/// <summary>Whom an action targets: the group, the kind of target, and the range and area.</summary>
public class EKTargetInfo
{
	public EKTargetGroup targetGroup;
	public EKTargetType targetType;
	public float range;
	public float area;

	public EKTargetInfo(EKTargetGroup targetGroup, EKTargetType targetType, float range, float area)
	{
		SetInfo(targetGroup, targetType, range, area);
	}

	public void SetInfo(EKTargetGroup targetGroup, EKTargetType targetType, float range, float area)
	{
		this.targetGroup = targetGroup;
		this.targetType = targetType;
		this.range = range;
		this.area = area;
	}
}
