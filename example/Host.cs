// The host's part of the run: starts the scene, raises the throw animation's release event, and turns
// typed lines into key presses, clicks and events.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Host
{
	static bool releasePending;

	/// <summary>Registers the scene as scene 0 and loads it.</summary>
	public static void Start()
	{
		Engine.RegisterScene(0, Scene.Build);
		Engine.LoadScene(0);
	}

	/// <summary>One frame, with the release event the throw animation raises in Unity.</summary>
	public static void Frame()
	{
		Engine.Step(0.02f);
		GameHandler gh = UnityEngine.Object.FindObjectOfType<GameHandler>();
		Animator animator = gh != null && gh.player != null ? gh.player.GetComponent<Animator>() : null;
		if (animator != null && animator.GetInteger("Throw") == 1 && !releasePending)
		{
			releasePending = true;
			Engine.Schedule(0.2f, () =>
			{
				releasePending = false;
				if (gh != null && animator != null && animator.GetInteger("Throw") == 1) gh.ActualThrow();
			});
		}
	}

	static GameObject FindObject(string name) =>
		UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).Where(g => g.name == name)
			.OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault()
		?? UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.gameObject).FirstOrDefault(g => g.GetComponentsInChildren<Text>().Any(t => t.text == name));

	static object Convert(string arg, Type type)
	{
		if (type == typeof(string)) return arg;
		if (type == typeof(bool)) return bool.Parse(arg);
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(GameObject)) return FindObject(arg);
		if (typeof(Component).IsAssignableFrom(type)) return FindObject(arg)?.GetComponent(type);
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A KeyCode name presses that key; "click NAME" taps the named active button; "pointer X Y" puts the pointer
	/// there, in screen pixels; "Component.Method [argument]" calls that public method of the scene's
	/// component (or of a component on the object of that name). For a method without parameters the argument
	/// names the clicked button, which is selected first, as a click does.
	/// </summary>
	public static string Execute(string line)
	{
		line = line.Trim();
		if (line == string.Empty) return null;
		if (line == "show") return Show();
		if (Enum.TryParse(line, out KeyCode key)) { Engine.Press(key); return null; }

		int space = line.IndexOf(' ');
		string target = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? null : line.Substring(space + 1).Trim();
		if (target == "click")
		{
			Button button = FindObject(arg)?.GetComponent<Button>();
			if (button == null || !button.gameObject.activeInHierarchy) return "No such button: " + arg;
			if (!Engine.Interactable(button)) return arg + " is disabled";
			Engine.Click(button);
			return null;
		}
		if (target == "pointer")
		{
			string[] xy = (arg ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				return "Usage: pointer X Y";
			Input.mousePosition = new Vector3(x, y, 0);
			return null;
		}
		int dot = target.LastIndexOf('.');
		if (dot < 0) return "Unknown command: " + line;
		string owner = target.Substring(0, dot), method = target.Substring(dot + 1);

		Component[] candidates = UnityEngine.Object.FindObjectsOfType<Component>(true)
			.Where(c => c.GetType().Name == owner).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToArray();
		if (candidates.Length == 0 && FindObject(owner) is GameObject go) candidates = go.GetComponents<Component>();
		foreach (Component c in candidates)
		{
			MethodInfo m = c.GetType().GetMethods().Where(x => x.Name == method && x.GetParameters().Length <= 1)
				.OrderBy(x => (x.GetParameters().Length == 1) == (arg != null) ? 0 : 1).FirstOrDefault();
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0 && arg != null && FindObject(arg) is GameObject clicked)
				Engine.Select(clicked);
			object[] args = null;
			if (ps.Length == 1)
				try { args = new[] { arg == null && ps[0].HasDefaultValue ? ps[0].DefaultValue : Convert(arg ?? string.Empty, ps[0].ParameterType) }; }
				catch (Exception) { return "Cannot give '" + arg + "' as " + ps[0].ParameterType.Name + " to " + target; }
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}
		return "No such method: " + target;
	}

	/// <summary>The open windows, top last, the text of each active Text and the state of each active Toggle.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		Window[] open = UnityEngine.Object.FindObjectsOfType<Window>();
		sb.AppendLine("Windows: " + string.Join(", ", open.Select(w => w.id)));
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != string.Empty))
			sb.AppendLine("  " + t.name + ": " + t.text);
		foreach (Toggle t in UnityEngine.Object.FindObjectsOfType<Toggle>())
			sb.AppendLine("  " + t.name + ": " + (t.isOn ? "on" : "off"));
		return sb.ToString();
	}
}
