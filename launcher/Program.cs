using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game and lets a person play it from the console. A line is one of:
///   &lt;object path&gt; &lt;Script&gt;.&lt;Method&gt; [arg]   a tap: the script's public method, with the argument
///   &lt;object path&gt;                                a tap on that object's button (its onClick)
///   wait &lt;seconds&gt;                              game time goes on
///   leave, back                                  the player leaves the app and comes back to it
///   turn                                         the device turns (landscape and portrait)
///   list [word]                                  the taps the active objects offer
///   quit                                         the game quits (and saves)
/// After each line it prints the texts on screen that changed, the errors, and what reached the services.
/// </summary>
public static class Program
{
	static readonly Dictionary<TMP_Text, string> shown = new Dictionary<TMP_Text, string>();
	static int errors;
	static readonly StringWriter log = new StringWriter();

	public static void Main(string[] args)
	{
		string save = args.Length > 1 && args[0] == "--save" ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idle-tycoon");
		Console.Write(Start(save));
		Console.WriteLine("> <object path> <Script>.<Method> [arg] | <button path> | wait <seconds> | leave | back | turn | list [word] | quit");
		for (string line; (line = Console.ReadLine()) != null;)
		{
			string output = Command(line);
			if (output == null) return;
			Console.Write(output);
		}
		Command("quit");
	}

	/// <summary>Starts the game on a save folder: the splash, then frames until it has handed over to MainScene.</summary>
	public static string Start(string saveFolder)
	{
		Host.Reset();
		Host.Log = log;
		Host.SaveFolder = saveFolder;
		shown.Clear();
		errors = 0;
		Scenes.Register();
		Host.LoadScene("SplashScreen");
		for (int i = 0; i < 100 && Application.loadedLevelName != "MainScene"; i++) Host.Frame();
		// Two frames: the scripts start, then the requests they made answer.
		Host.Frame();
		Host.Frame();
		return Changes();
	}

	/// <summary>Runs one typed line and returns the texts that changed, or null once the game has quit.</summary>
	public static string Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		try
		{
			if (w[0] == "quit") { Host.Quit(); return null; }
			if (w[0] == "list") return List(w.Length > 1 ? w[1] : "");
			if (w[0] == "leave") Host.Pause(true);
			else if (w[0] == "back") { Host.Pause(false); Host.Frame(); }
			else if (w[0] == "turn")
			{
				HashSet<GameObject> before = new HashSet<GameObject>(Host.Objects.Where(o => o.activeSelf));
				Host.Orientation = Host.Orientation == DeviceOrientation.Portrait ? DeviceOrientation.LandscapeLeft : DeviceOrientation.Portrait;
				(Host.ScreenWidth, Host.ScreenHeight) = (Host.ScreenHeight, Host.ScreenWidth);
				Host.Frame();
				// The layout the game swapped: what it showed and hid.
				return string.Concat(Host.Objects.Where(o => o.activeSelf != before.Contains(o)).Select(o => PathOf(o.transform) + (o.activeSelf ? ": shown\n" : ": hidden\n"))) + Changes();
			}
			else if (Buttons().Where(b => b.Key == line.Trim()).Select(b => b.Value).FirstOrDefault() is Button pressed) { Host.RunMain(() => pressed.onClick.Invoke()); Host.Frame(); }
			// Frames of a tenth of a second; a long wait takes at most 600 frames.
			else if (w[0] == "wait" && w.Length > 1) { float s = float.Parse(w[1], CultureInfo.InvariantCulture); Host.Advance(s, Math.Max(0.1f, s / 600)); }
			else { Tap(w); Host.Frame(); }
		}
		catch (Exception e) { return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message + "\n"; }
		return Changes();
	}

	static void Tap(string[] w)
	{
		GameObject go = GameObject.Find(w[0]);
		string[] sm = w.Length > 1 ? w[1].Split('.') : new string[0];
		MonoBehaviour script = go == null || sm.Length != 2 ? null : go.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == sm[0]);
		MethodInfo m = script == null ? null : script.GetType().GetMethod(sm[1], BindingFlags.Public | BindingFlags.Instance);
		if (m == null) throw new ArgumentException("no " + (w.Length > 1 ? w[1] : "<Script>.<Method>") + " on an active object " + w[0]);
		object[] args = m.GetParameters().Select(p => p.ParameterType == typeof(GameObject) ? GameObject.Find(w[2]) : Convert.ChangeType(w[2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		Host.RunMain(() => m.Invoke(script, args));
	}

	static string List(string word)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string button in Buttons().Select(b => b.Key).Where(b => b.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)) sb.AppendLine(button);
		foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy))
			foreach (MonoBehaviour s in go.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(MoneyManager).Assembly))
				foreach (MethodInfo m in s.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => !m.IsSpecialName && m.ReturnType == typeof(void) && m.GetParameters().All(p => p.ParameterType.IsPrimitive || p.ParameterType == typeof(string) || p.ParameterType == typeof(GameObject))))
				{
					string tap = PathOf(go.transform) + " " + s.GetType().Name + "." + m.Name + string.Concat(m.GetParameters().Select(p => " <" + p.ParameterType.Name + ">"));
					if (tap.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) sb.AppendLine(tap);
				}
		return sb.ToString();
	}

	// The interactable buttons of active objects by path; where several share a path, "#1", "#2"... follow it.
	static List<KeyValuePair<string, Button>> Buttons()
	{
		List<Button> buttons = Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Button>()).Where(b => b.enabled && b.interactable).ToList();
		return buttons.GroupBy(b => PathOf(b.transform)).SelectMany(g => g.Select((b, i) => new KeyValuePair<string, Button>(g.Count() == 1 ? g.Key : g.Key + " #" + (i + 1), b))).ToList();
	}

	// The texts of active objects that changed since last time (a landscape text and its portrait twin
	// once), the errors the game logged, and the analytics events, notifications and addresses opened.
	static string Changes()
	{
		StringBuilder sb = new StringBuilder();
		HashSet<string> twins = new HashSet<string>();
		foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy))
			foreach (TMP_Text t in go.GetComponents<TMP_Text>())
			{
				if ((shown.TryGetValue(t, out string old) ? old : "") == t.text) continue;
				shown[t] = t.text;
				string path = PathOf(go.transform);
				if (twins.Add(Regex.Replace(path, "_?(port(rait)?|land(scape)?)", "", RegexOptions.IgnoreCase) + "=" + t.text)) sb.AppendLine(path + ": " + t.text);
			}
		foreach (Exception e in Host.Errors.Skip(errors)) sb.AppendLine("error: " + e.Message);
		errors = Host.Errors.Count;
		foreach (string l in log.ToString().Split('\n').Where(l => Regex.IsMatch(l, @"^(\[analytics\]|\[notification|OpenURL:|ERROR:)"))) sb.AppendLine(l);
		log.GetStringBuilder().Clear();
		return sb.ToString();
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
