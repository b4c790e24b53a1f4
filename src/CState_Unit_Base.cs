/// <summary>
/// Shared base for unit states; caches the owner cast to UnitObject and exposes its animation
/// managers (the sub model's is null for a unit without one).
/// </summary>
public abstract class CState_Unit_Base : CState
{
	UnitObject m_ownerUnit;

	protected CState_Unit_Base()
		: base()
	{
	}

	protected UnitObject ownerUnit
	{
		get
		{
			if (m_ownerUnit == null)
				m_ownerUnit = (UnitObject)ownerFSM.ownerObject;
			return m_ownerUnit;
		}
	}

	protected SpineAnimationManager modelAnimationManager
	{
		get { return ownerUnit.modelAnimationManager; }
	}

	protected SpineAnimationManager subModelAnimationManager
	{
		get { return ownerUnit.subModelAnimationManager; }
	}
}
