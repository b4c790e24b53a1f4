using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers.
/// </summary>
public static class Util
{
	/// <summary>
	/// A float in [min, max) from the game's Well512 sequence.
	/// </summary>
	public static float RandFloat(float min, float max)
	{
		return min + (max - min) * (Well512.Next() / 4294967296f);
	}

	/// <summary>
	/// An int in [min, max], both ends included, from the game's Well512 sequence.
	/// </summary>
	public static int Rand(int min, int max)
	{
		return min + (int)(Well512.Next() % (uint)(max - min + 1));
	}

	/// <summary>
	/// The array's items in a random order (a new array).
	/// </summary>
	public static T[] Shuffle<T>(T[] array)
	{
		T[] shuffled = (T[])array.Clone();
		for (int i = shuffled.Length - 1; i > 0; i--)
		{
			int j = Rand(0, i);
			T item = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = item;
		}
		return shuffled;
	}

	public static T[] ArrayConcat<T>(T[] first, T[] second)
	{
		T[] array = new T[first.Length + second.Length];
		first.CopyTo(array, 0);
		second.CopyTo(array, first.Length);
		return array;
	}

	public static void Active(GameObject go)
	{
		if (go != null)
			go.SetActive(true);
	}

	public static void Deactive(GameObject go)
	{
		if (go != null)
			go.SetActive(false);
	}

	/// <summary>
	/// An entity request: its name, its id (-1 for the player's own) and the fields wanted, where a
	/// field may itself be a request.
	/// </summary>
	public static Dictionary<string, object> CreateEntityReq(string name, int id, object[] fields, object where = null)
	{
		Dictionary<string, object> req = new Dictionary<string, object>();
		req.Add("name", name);
		req.Add("id", id);
		req.Add("fields", fields);
		if (where != null)
			req.Add("where", where);
		return req;
	}

	/// <summary>
	/// An enum value by its exact name; empty or unknown text gives the default.
	/// </summary>
	public static T Parse<T>(string text) where T : struct
	{
		T value;
		return Enum.TryParse<T>(text, out value) && Enum.IsDefined(typeof(T), value) ? value : default(T);
	}

	/// <summary>
	/// Server text as the UTF-8 it was sent in.
	/// </summary>
	public static string GetUTF8Encoding(string text)
	{
		return System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty));
	}
}
