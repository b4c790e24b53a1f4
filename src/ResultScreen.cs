using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The end of a stage: won or lost, and on a win the rewards, the one the draw picked, and the npc
/// unit that joined.
/// </summary>
public class ResultScreen : MonoBehaviour
{
	public static ResultScreen instance;

	public UILabel resultLabel;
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
	/// Won or lost, and on a win one line a reward, the drawn one in brackets; -1 is none for
	/// drewResultId and gainUnitId.
	/// </summary>
	public void CalcResult(List<SlotInfo> slots, int drewResultId, int gainUnitId)
	{
		resultLabel.text = StageManager.Instance.result.ToString();
		StringBuilder sb = new StringBuilder();
		if (slots != null && StageManager.Instance.isWin)
		{
			foreach (SlotInfo slot in slots)
				sb.AppendLine(string.Format(slot.slotId == drewResultId ? "[{0} {1}]" : "{0} {1}", slot.slotType, slot.value));
		}
		if (gainUnitId != -1)
			sb.AppendLine(string.Format("{0} {1}", SlotInfo.SlotType.unit, gainUnitId));
		rewardLabel.text = sb.ToString();
	}
}
