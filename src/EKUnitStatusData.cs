/*
 * Wraps one skill attribute with a remaining count that Apply resets from applyPower. UpdateApply
 * counts seconds down for time entries or compares the count with hit points, and DecreaseHitCount
 * counts hits down for hit entries.
 */
using UnityEngine;

public class EKUnitStatusData
{
	private EKSkillDataWrapper.AttributeWrapper attribute = null;
	private float remainApplyCount;

	public EKUnitStatusData(EKSkillDataWrapper.AttributeWrapper attribute = null)
	{
		this.attribute = attribute;
		this.value = attribute.value;
		remainApplyCount = 0f;
	}

	public float value { get; private set; }
	public int power { get { return attribute.power; } }

	public void Apply()
	{
		remainApplyCount = attribute.applyPower;
	}

	public bool UpdateApply(UnitObject owner)
	{
		bool isAlive = true;
		switch(attribute.applyType)
		{
		case EKApplyType.Time:
			remainApplyCount -= Time.deltaTime;
			isAlive = remainApplyCount > 0f;
			break;	
		case EKApplyType.HPMore:
			// HPMore expires once HP reaches the threshold, e.g. threshold 50 ends at HP 50 or
			// more; HPLess expires when HP drops below it.
			if (remainApplyCount <= owner.unitObjData.currentHitPoint)
				isAlive = false;
			break;
		case EKApplyType.HPLess:
			if (remainApplyCount > owner.unitObjData.currentHitPoint)
				isAlive = false;
			break;
		}

		return isAlive;
	}

	public bool DecreaseHitCount()
	{
		bool isAlive = true;
		if (attribute.applyType == EKApplyType.hit)
		{
			remainApplyCount -= 1;
			isAlive = remainApplyCount > 0f;
		}

		return isAlive;
	}
}
