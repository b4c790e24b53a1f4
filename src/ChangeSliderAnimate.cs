using UnityEngine;

/// <summary>
/// A gauge that runs to the value it is given at speed a second instead of jumping there.
/// </summary>
public class ChangeSliderAnimate : MonoBehaviour
{
	public UISlider slider;
	public float speed = 1f;

	float m_value;

	public void SetValue(float value)
	{
		m_value = value;
	}

	void Update()
	{
		float step = speed * Time.deltaTime;
		slider.value += Mathf.Clamp(m_value - slider.value, -step, step);
	}
}
