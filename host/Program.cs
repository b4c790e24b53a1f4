// The start: does the engine's part in a console. Registers the scenes, loads the first one, then
// reads commands from standard input, one a line, running frames between them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public const string FirstScene = "Title";

	public static int Main(string[] args)
	{
		// The server: --server URL, else the stand-in on a free port of this machine.
		int at = System.Array.IndexOf(args, "--server");
		string serverUrl = at >= 0 && at + 1 < args.Length ? args[at + 1] : GameServerStub.GameServer.Start().Url;
		Scenes.Register(serverUrl);
		UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
		Engine.Step(Engine.frameTime);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "quit")
				break;
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
			}
			Engine.Step(Engine.frameTime);
		}
		return 0;
	}

	static void Run(string[] words)
	{
		string[] args = words.Skip(1).ToArray();
		switch (words[0])
		{
			case "wait":
				// Frames at the pace of real time, so that replies from the server arrive meanwhile.
				for (float t = 0f; t < float.Parse(args[0]) - 1e-4f; t += Engine.frameTime)
				{
					Engine.Step(Engine.frameTime);
					System.Threading.Thread.Sleep((int)(Engine.frameTime * 1000));
				}
				break;
			case "touch":
				Input.Touch(float.Parse(args[0]), float.Parse(args[1]));
				break;
			case "release":
				Input.Release();
				break;
			case "show":
				foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
					Console.WriteLine(label.name + ": " + label.text);
				foreach (MonoBehaviour popup in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name.Contains("Popup")))
					Console.WriteLine("popup: " + popup.GetType().Name);
				break;
			case "call":
				Call(args[0], args.Skip(1).ToArray());
				break;
			default:
				UIMessageID id;
				if (Enum.TryParse(words[0], out id))
					UIMessageManager.SendUIMessage(id, args.Select(Arg).ToArray());
				else
					Console.WriteLine("Unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>`call Type.Method args`: calls the method on the first active component of that type, as a button would.</summary>
	static void Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == typeName);
		if (component == null)
		{
			Console.WriteLine("No active " + typeName);
			return;
		}
		MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
		object[] values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
		method.Invoke(method.IsStatic ? null : component, values);
	}

	/// <summary>
	/// A UI message's argument: the player's own unit:ID, item:ID, friend:ID, a PVP enemy:ID or the hero's rune:ID as picked on screen, a
	/// number, true/false, a member of the game's enums, else text.
	/// </summary>
	static object Arg(string word)
	{
		string[] pick = word.Split(':');
		if (pick.Length == 2)
		{
			int key = int.Parse(pick[1]);
			switch (pick[0])
			{
				case "unit": return User.myInfo.hasUnits[key];
				case "item": return User.myInfo.hasItems[key];
				case "friend": return User.myInfo.friends.First(f => f.id == key);
				case "enemy": return PVP.enemyUsers[key];
				case "rune": return User.myInfo.heroSlot.equipRune.First(r => r.id == key);
			}
		}
		int number;
		if (int.TryParse(word, out number))
			return number;
		float real;
		if (float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out real))
			return real;
		bool flag;
		if (bool.TryParse(word, out flag))
			return flag;
		// An enum member by its name, or as Type.Member where two enums share the name.
		int dot = word.LastIndexOf('.');
		string member = word.Substring(dot + 1);
		Type enumType = typeof(UIMessageID).Assembly.GetTypes().FirstOrDefault(t => t.IsEnum && Enum.IsDefined(t, member) && (dot < 0 || t.Name == word.Substring(0, dot)));
		return enumType != null ? Enum.Parse(enumType, member) : word;
	}

	/// <summary>A word as a number, true/false, an enum name or text, as the parameter needs.</summary>
	public static object Parse(string word, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, word);
		if (type == typeof(string) || type == typeof(object))
			return word;
		return Convert.ChangeType(word, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}
