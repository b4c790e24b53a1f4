using System;

/// <summary>
/// Easing curves from 0 to 1.
/// </summary>
public static class Easing
{
	/// <summary>
	/// Slow at both ends: the curve the type names (Linear to Quintic, a power of 1 to 5) up to the
	/// middle, and its mirror after.
	/// </summary>
	public static float EaseInOut(float t, EasingType type)
	{
		if (type == EasingType.Step)
			return t < 0.5f ? 0f : 1f;
		if (type == EasingType.Sine)
			return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
		double power = type == EasingType.Linear ? 1 : (int)type - 1;
		return t < 0.5f ? (float)Math.Pow(2 * t, power) / 2f : 1f - (float)Math.Pow(2 * (1 - t), power) / 2f;
	}
}
