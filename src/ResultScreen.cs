using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The end of a stage: the rewards won, the one the draw picked, and the npc unit that joined.
/// </summary>
public class ResultScreen : MonoBehaviour
{
	public static ResultScreen instance;

	public UILabel rewardLabel;

	void Awake()
	{
		instance = this;
	}

	public void ShowUI()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// One line a reward, the drawn one in brackets; -1 is none for drewResultId and gainUnitId.
	/// </summary>
	public void CalcResult(List<SlotInfo> slots, int drewResultId, int gainUnitId)
	{
		StringBuilder sb = new StringBuilder();
		if (slots != null)
		{
			foreach (SlotInfo slot in slots)
				sb.AppendLine(string.Format(slot.slotId == drewResultId ? "[{0} {1}]" : "{0} {1}", slot.slotType, slot.value));
		}
		if (gainUnitId != -1)
			sb.AppendLine(string.Format("{0} {1}", SlotInfo.SlotType.unit, gainUnitId));
		rewardLabel.text = sb.ToString();
	}
}
