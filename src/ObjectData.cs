/// <summary>
/// The battle values of an object on the field: hit points and attack, as the object's table
/// row and level give them.
/// </summary>
public class ObjectData
{
	public int attack;
	public int critical;
	public int specialAttack;
	public int specialAttackRate;
	public int currentMaxHitPoint;
	public int currentHitPoint;

	public float remainHPPercent
	{
		get { return currentMaxHitPoint > 0 ? (float)currentHitPoint / currentMaxHitPoint : 0f; }
	}

	public void SetCurrentHitPoint(int hitPoint)
	{
		currentHitPoint = UnityEngine.Mathf.Clamp(hitPoint, 0, currentMaxHitPoint);
	}

	public void CopyFrom(ObjectData data)
	{
		attack = data.attack;
		critical = data.critical;
		specialAttack = data.specialAttack;
		specialAttackRate = data.specialAttackRate;
		currentMaxHitPoint = data.currentMaxHitPoint;
		currentHitPoint = data.currentHitPoint;
	}
}
