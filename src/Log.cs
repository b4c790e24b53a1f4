using UnityEngine;

/// <summary>
/// Error log, by category.
/// </summary>
public static class Log
{
	public enum Category
	{
		Default,
	}

	public static void e(object message)
	{
		e(Category.Default, message);
	}

	public static void e(Category category, object message)
	{
		Debug.LogError(category + ": " + message);
	}
}
