// The start: plays Unity's part. It points the client at the server stand-in, registers the scene and prefab
// tables, loads the first scene, runs the frames in real time and reads typed commands (the screen and the touch).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Com.Selreria.Casino.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		Setup();
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "Login");
		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (true)
		{
			Thread.Sleep(33);
			double t = clock.Elapsed.TotalSeconds;
			Engine.Step((float)Math.Min(t - last, 0.1));
			last = t;
			if (t < waitUntil) continue;
			if (lines.TryTake(out var line))
			{
				var cmd = line.Trim().Split(' ', 2);
				if (cmd[0] == "quit") break;
				if (cmd[0] == "wait") waitUntil = t + double.Parse(cmd[1], System.Globalization.CultureInfo.InvariantCulture);
				else if (cmd[0] != "" && !cmd[0].StartsWith("#")) Console.WriteLine(Run(line.Trim()));
			}
			else if (lines.IsCompleted) break;
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>What the host does before the first scene: the server setting and the tables.</summary>
	public static void Setup()
	{
		Global.TargetServer = Global.TargetServerType.LOCAL;
		Global.LocalServer = Environment.GetEnvironmentVariable("CASINO_SERVER") ?? "http://127.0.0.1:8080";
		PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("CASINO_PREFS") ?? Path.Combine(Path.GetTempPath(), "casino-" + SystemInfo.deviceUniqueIdentifier + ".prefs.json");
		Tables.Register();
	}

	/// <summary>Runs one typed command and returns what it shows.</summary>
	public static string Run(string line)
	{
		var a = line.Split(' ', 3);
		try
		{
			switch (a[0])
			{
				case "show":
					var sb = new StringBuilder();
					if (a.Length > 1) Show(Find(a[1]), 0, sb);
					else foreach (var g in SceneManager.GetActiveScene().GetRootGameObjects()) if (g.activeSelf) Show(g, 0, sb);
					return sb.ToString().TrimEnd();
				case "click":
					return Has<Button>(Find(a[1]))?.Press() == true ? "clicked" : "not clickable";
				case "type":
					return Has<InputField>(Find(a[1]))?.Type(a.Length > 2 ? a[2] : "") == true ? "typed" : "not editable";
				case "drag":
					return PointerInput.DragAndDrop(Find(a[1]), Find(a[2])) ? "dragged" : "nothing to drag";
				case "call":
					return Call(a[1], a[2].Split(' ', 2));
				default:
					return "unknown command: " + a[0];
			}
		}
		catch (Exception e) { return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message; }
	}

	/// <summary>The object at a path of names from a root, without making placeholders. "Name#k" is the k-th of the
	/// children so named (#-1 the last, the one drawn on top).</summary>
	public static GameObject Find(string path)
	{
		var names = path.Split('/');
		var roots = SceneManager.GetActiveScene().GetRootGameObjects();
		var cur = roots.Where(g => g.name == names[0]).OrderBy(g => g.activeSelf ? 0 : 1).FirstOrDefault()?.transform;
		for (int i = 1; i < names.Length && cur != null; i++)
		{
			var part = names[i].Split('#');
			var same = cur.Cast<Transform>().Where(c => c.name == part[0]).OrderBy(c => c.gameObject.activeSelf ? 0 : 1).ToList();
			int k = part.Length > 1 ? int.Parse(part[1]) : 0;
			cur = same.ElementAtOrDefault(k < 0 ? same.Count + k : k);
		}
		return cur?.gameObject ?? throw new ArgumentException("no object at " + path);
	}

	static void Show(GameObject g, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(g.name);
		var text = Has<Text>(g); if (text != null) sb.Append(" \"" + text.text + "\"");
		var input = Has<InputField>(g); if (input != null) sb.Append(" [input \"" + input.text + "\"]");
		var image = Has<Image>(g); if (image != null && image.sprite != null) sb.Append(" [sprite " + image.sprite.name + "]");
		var button = Has<Button>(g); if (button != null) sb.Append(button.interactable ? " [button]" : " [button off]");
		sb.AppendLine();
		foreach (Transform c in g.transform) if (c.gameObject.activeSelf) Show(c.gameObject, depth + 1, sb);
	}

	/// <summary>The component if the object has it (GetComponent would add one to a placeholder).</summary>
	static T Has<T>(GameObject g) => g.GetComponents<T>().FirstOrDefault();

	/// <summary>COMPONENT is a type name (the first such component of the scene), or PATH/TYPE for the one on that object.</summary>
	static string Call(string component, string[] rest)
	{
		int slash = component.LastIndexOf('/');
		var scope = slash < 0 ? SceneManager.GetActiveScene().GetRootGameObjects() : new[] { Find(component.Substring(0, slash)) };
		if (slash >= 0) component = component.Substring(slash + 1);
		var target = scope.SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true))
			.Where(c => c.GetType().Name == component).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault()
			?? throw new ArgumentException("no component " + component);
		int argc = rest.Length > 1 ? 1 : 0;
		var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == rest[0] && x.GetParameters().Length == argc)
			?? throw new ArgumentException(component + " has no public " + rest[0] + " with " + argc + " argument(s)");
		object[] args = argc == 0 ? new object[0] : new[] { Convert(rest[1], m.GetParameters()[0].ParameterType) };
		var r = m.Invoke(target, args);
		if (r is IEnumerator e) target.StartCoroutine(e);
		return "called " + component + "." + rest[0];
	}

	static object Convert(string s, Type t) =>
		t.IsEnum ? Enum.Parse(t, s, true) : t == typeof(GameObject) ? Find(s) : typeof(Component).IsAssignableFrom(t) ? Find(s).GetComponent(t)
		: System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
}
