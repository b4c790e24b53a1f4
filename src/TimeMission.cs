/*
 * Shows a countdown in the label as minutes and seconds, rewrites the text only when the second
 * changes, and tints it for the last ten seconds.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TimeMission : MonoBehaviour
{
	[SerializeField] public UILabel descLabel;

	private float m_prevSecond = -1;

	public void SetTimeCount(int second)
	{
		if(m_prevSecond != second)
		{
			if(second <= 10)
			{
				descLabel.text = string.Format("[f2040e]{0}:{1:00}[-]", 0, second);
			}
			else
			{
				descLabel.text = string.Format("{0}:{1:00}", Mathf.FloorToInt(second / 60f), second % 60);
			}

			m_prevSecond = second;
		}
	}
}
