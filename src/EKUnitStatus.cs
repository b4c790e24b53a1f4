/*
 * Base status keyed by skill id: Enter records one entry per skill, starts the status on the first
 * entry and hooks the owner's update and hit events. Subclasses react through _Start, _Apply,
 * _Clear and _End. On each update and hit, expired entries are gathered, cleared and removed, and
 * the status ends when none remain. Out drops one skill's entry, and Exit clears every entry
 * before ending.
 */
using UnityEngine;
using System.Collections.Generic;

public class EKUnitStatus
{
	private EKUnitStatusType mStatusType;
	public bool isEnter { get; private set;}
	public UnitObject owner;

	public Dictionary<string, EKUnitStatusData> mAttributeDic = new Dictionary<string, EKUnitStatusData>();

	public EKUnitStatus()
	{
	}

	public virtual void Init(UnitObject unit)
	{
		owner = unit;
	}


	#region 진입/해제
	/// <summary>
	/// Keys are collected here and removed after the loop, because removing from mAttributeDic
	/// inside foreach would break the enumeration.
	/// </summary>
	List<string> removeList = new List<string>();

	/// <summary>
	/// 진입.
	/// </summary>
	public void Enter(string skillId, EKSkillDataWrapper.AttributeWrapper attribute)
	{
		// Hooks are added only once per entered period, so Update and Hit are not subscribed
		// twice; _End removes them.
		if (isEnter == false)
		{
			if (owner != null)
			{
				owner.OnUpdate += Update;
				owner.OnHit += Hit;
			}
			isEnter = true;
		}

		EKUnitStatusData data = new EKUnitStatusData(attribute);
		if (false == mAttributeDic.ContainsKey(skillId))
		{
			mAttributeDic.Add(skillId, data);
			// Only the first entry starts the status; a later skill adds to what is running.
			if (mAttributeDic.Count == 1)
				_Start();
			_Apply(data);
		}
		else
		{
			// A repeated skill replaces its entry only at equal or higher power, and the old
			// effect is cleared before the new one is applied so a stat change isn't doubled, e.g.
			// power 3 then 5 nets 5, not 8.
			if (mAttributeDic[skillId].power <= attribute.power)
			{
				_Clear(mAttributeDic[skillId]);
				mAttributeDic[skillId] = data;
				_Apply(data);
			}
		}
	}

	/// <summary>
	/// 해제.
	/// </summary>
	public virtual void Exit()
	{
		foreach(KeyValuePair<string, EKUnitStatusData> item in mAttributeDic)
		{
			_Clear(item.Value);
		}

		_End();
	}

	/// <summary>
	/// 상태 시작.
	/// </summary>
	protected virtual void _Start()
	{

	}

	/// <summary>
	/// 적용.
	/// </summary>
	protected virtual void _Apply(EKUnitStatusData attribute)
	{
		if (attribute != null) attribute.Apply();
	}

	/// <summary>
	/// 해제처리.
	/// </summary>
	protected virtual void _Clear(EKUnitStatusData attribute)
	{

	}

	/// <summary>
	/// 상태 종료.
	/// </summary>
	protected virtual void _End()
	{
		if (isEnter)
		{
			if (owner != null)
			{
				owner.OnUpdate -= Update;
				owner.OnHit -= Hit;
			}
			mAttributeDic.Clear();
			isEnter = false;
		}
	}
	#endregion

	#region 업데이트
	protected void _Remove()
	{
		for (int i = 0; i < removeList.Count; ++i)
		{
			if (mAttributeDic.ContainsKey(removeList[i]))
			{
				_Clear(mAttributeDic[removeList[i]]);
				mAttributeDic.Remove(removeList[i]);
			}
		}

		if (_EndCheck())
		{
			_End();
		}
	}

	public virtual void Update()
	{
		removeList.Clear();
		foreach (KeyValuePair<string, EKUnitStatusData> item in mAttributeDic)
		{
			if (item.Value.UpdateApply(owner) == false)
			{
				removeList.Add(item.Key);
			}
		}

		_Remove();
	}

	/// <summary>
	/// Unit에서 Hit시 호출됨.
	/// </summary>
	public virtual void Hit()
	{
		removeList.Clear();
		foreach (KeyValuePair<string, EKUnitStatusData> item in mAttributeDic)
		{
			if (item.Value.DecreaseHitCount() == false)
			{
				removeList.Add(item.Key);
			}
		}

		_Remove();
	}

	#endregion

	#region 외부 컨트롤
	public void Out(string skillId, bool endCheck = true)
	{
		if (mAttributeDic.ContainsKey(skillId) == false)
			return;

		_Clear(mAttributeDic[skillId]);

		mAttributeDic.Remove(skillId);

		// With endCheck false the status stays entered, with its hooks, even after the last entry
		// leaves.
		if (endCheck && mAttributeDic.Count == 0)
		{
			_End();
		}
	}

	/// <summary>
	/// 강제 종료 체크.
	/// </summary>
	public void EndCheck()
	{
		if (_EndCheck())
			_End();
	}

	/// <summary>
	/// 종료 조건 체크.
	/// </summary>
	protected virtual bool _EndCheck()
	{
		return mAttributeDic.Count == 0;
	}

	#endregion
}
