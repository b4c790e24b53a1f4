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
		// --facebook ACCOUNT: the Facebook stand-in's local account; the start signs in with it, as after a Facebook sign-in.
		at = System.Array.IndexOf(args, "--facebook");
		if (at >= 0 && at + 1 < args.Length)
		{
			Facebook.Unity.FB.localAccount = args[at + 1];
			PlayerPrefsManager.LoginSuccess(User.UserType.facebook);
		}
		// --facebook-friends ID,ID: that account's friends who play, by their Facebook ids.
		at = System.Array.IndexOf(args, "--facebook-friends");
		if (at >= 0 && at + 1 < args.Length)
			Facebook.Unity.FB.localFriends.AddRange(args[at + 1].Split(','));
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

	/// <summary>
	/// `call Type[#N].member.Method args`: the Nth (else the first) active component of that type, or the type's static
	/// members; then the members named, then the method. Prints what it returns; a callback parameter prints what it gets.
	/// </summary>
	static void Call(string target, string[] args)
	{
		string[] path = target.Split('.');
		Type type;
		string missing;
		object obj = Reach(path.Take(path.Length - 1).ToArray(), out type, out missing);
		if (missing != null || type == null)
		{
			Console.WriteLine(missing ?? string.Join(".", path.Take(path.Length - 1)) + " is null");
			return;
		}
		// A field or property: its value. A method: the first overload whose parameters take the args (left-out optional
		// ones take their defaults).
		string name = path[path.Length - 1];
		if (args.Length == 0 && !type.GetMethods(Any).Any(m => m.Name == name))
		{
			object value = Reach(path, out type, out missing);
			Console.WriteLine(missing ?? "Value: " + Text(value));
			return;
		}
		foreach (MethodInfo method in type.GetMethods(Any).Where(m => m.Name == name
			&& m.GetParameters().Count(p => !IsCallback(p.ParameterType) && !p.IsOptional) <= args.Length && m.GetParameters().Count(p => !IsCallback(p.ParameterType)) >= args.Length))
		{
			int next = 0;
			object[] values;
			try
			{
				values = method.GetParameters().Select(p => IsCallback(p.ParameterType) ? Callback(p.ParameterType)
					: next < args.Length ? Fit(args[next++], p.ParameterType) : p.DefaultValue).ToArray();
			}
			catch (Exception)
			{
				continue;
			}
			if (!method.IsStatic && obj == null)
			{
				Console.WriteLine("No active " + path[0]);
				return;
			}
			object result = method.Invoke(method.IsStatic ? null : obj, values);
			if (method.ReturnType != typeof(void))
				Console.WriteLine("Returned: " + Text(result));
			return;
		}
		Console.WriteLine("No " + name + " taking " + string.Join(" ", args));
	}

	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>A value as text: a list's items, an object of the game as its plain fields and properties.</summary>
	static string Text(object value)
	{
		if (value == null || value is string || value.GetType().IsPrimitive || value is Enum || value is DateTime
			|| value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object))
			return value == null ? "null" : value.ToString();
		if (value is System.Collections.IDictionary)
			value = ((System.Collections.IDictionary)value).Values;
		if (value is System.Collections.IEnumerable)
			return "[" + string.Join(", ", ((System.Collections.IEnumerable)value).Cast<object>().Select(Text)) + "]";
		return "{" + string.Join(", ", value.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m is FieldInfo || (m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0))
			.Select(m => new { m.Name, v = m is FieldInfo ? ((FieldInfo)m).GetValue(value) : ((PropertyInfo)m).GetValue(value) })
			.Where(m => m.v is string || m.v is Enum || m.v is DateTime || (m.v != null && m.v.GetType().IsPrimitive))
			.Select(m => m.Name + "=" + m.v)) + "}";
	}

	/// <summary>
	/// What a path names: Type[#N] is the Nth (else the first) active component of that type, else the type's static
	/// side (null, with the type); then each member's value. The type is null where a value is null; what was not found
	/// is said in missing.
	/// </summary>
	static object Reach(string[] path, out Type type, out string missing)
	{
		string[] head = path[0].Split('#');
		object obj = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == head[0]).Skip(head.Length > 1 ? int.Parse(head[1]) - 1 : 0).FirstOrDefault();
		type = obj != null ? obj.GetType() : head.Length > 1 ? null
			: typeof(UIMessageID).Assembly.GetTypes().Concat(typeof(MonoBehaviour).Assembly.GetTypes()).FirstOrDefault(t => t.Name == head[0]);
		missing = type != null ? null : head.Length > 1 ? "No active " + path[0] : "No active component or type " + head[0];
		for (int i = 1; i < path.Length && missing == null; i++)
		{
			if (type == null)
			{
				missing = string.Join(".", path.Take(i)) + " is null";
				break;
			}
			MemberInfo member = type.GetMember(path[i], Any).FirstOrDefault();
			// A number picks an entry of a dictionary (by key) or a list (by index).
			int key;
			if (member == null && !(int.TryParse(path[i], out key) && (obj is System.Collections.IDictionary ? ((System.Collections.IDictionary)obj).Contains(key)
				: obj is System.Collections.IList && key >= 0 && key < ((System.Collections.IList)obj).Count)))
			{
				missing = "No member or key " + path[i] + " on " + type.Name;
				break;
			}
			if (obj == null && (member is FieldInfo ? !((FieldInfo)member).IsStatic : member is PropertyInfo && !((PropertyInfo)member).GetGetMethod(true).IsStatic))
			{
				missing = "No active " + path[0];
				break;
			}
			obj = member is FieldInfo ? ((FieldInfo)member).GetValue(obj) : member is PropertyInfo ? ((PropertyInfo)member).GetValue(obj)
				: !int.TryParse(path[i], out key) ? null : obj is System.Collections.IDictionary ? ((System.Collections.IDictionary)obj)[key] : ((System.Collections.IList)obj)[key];
			type = obj != null ? obj.GetType() : null;
		}
		return obj;
	}

	static bool IsCallback(Type type) { return typeof(Delegate).IsAssignableFrom(type); }

	/// <summary>A delegate of that type that prints what it is given: a server reply as success or its error's message.</summary>
	static Delegate Callback(Type type)
	{
		var parameters = type.GetMethod("Invoke").GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType)).ToArray();
		var values = System.Linq.Expressions.Expression.NewArrayInit(typeof(object), parameters.Select(p => System.Linq.Expressions.Expression.Convert(p, typeof(object))));
		var body = System.Linq.Expressions.Expression.Call(typeof(Program).GetMethod(nameof(Report), BindingFlags.Static | BindingFlags.NonPublic), values);
		return System.Linq.Expressions.Expression.Lambda(type, body, parameters).Compile();
	}

	static void Report(object[] values)
	{
		Console.WriteLine("Callback: " + string.Join(", ", values.Select(v => v is JSONObject
			? (((JSONObject)v).GetBoolean("success") ? "success" : "error: " + JSON.ErrorMessage((JSONObject)v)) : v)));
	}

	/// <summary>A call's argument: as a UI message's where that fits the parameter, else parsed for it.</summary>
	static object Fit(string word, Type type)
	{
		// An array or list: its items split by commas.
		Type item = type.IsArray ? type.GetElementType()
			: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) ? type.GetGenericArguments()[0] : null;
		if (item != null)
		{
			object[] items = word.Split(',').Select(one => Fit(one, item)).ToArray();
			Array array = Array.CreateInstance(item, items.Length);
			Array.Copy(items, array, items.Length);
			return type.IsArray ? array : Activator.CreateInstance(type, array);
		}
		object value = Arg(word);
		return type.IsInstanceOfType(value) ? value : Parse(word, type);
	}

	/// <summary>
	/// A UI message's argument: the player's own unit:ID, item:ID, friend:ID, a PVP enemy:ID or the hero's rune:ID as picked on screen, a
	/// number, true/false, a member of the game's enums, else text.
	/// </summary>
	static object Arg(string word)
	{
		string[] pick = word.Split(':');
		int key;
		if (pick.Length == 2 && int.TryParse(pick[1], out key))
		{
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
		if (enumType != null)
			return Enum.Parse(enumType, member);
		// What a path names (as `call` reaches it), else text.
		Type type;
		string missing;
		object value = Reach(word.Split('.'), out type, out missing);
		return type != null && dot > 0 ? value : word;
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
