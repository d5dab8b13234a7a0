// The start: boots the Loader scene and turns each input line (what a player does) into engine input, then reports script exceptions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Runs one session over standard input: each line is handled until input ends or the session
	/// has ended. The process returns 0 whatever happens, and the exception count is reported on
	/// the output.
	/// </summary>
	public static int Main(string[] args)
	{
		HostSession.Start();
		string line;
		while (!HostSession.Ended && (line = Console.ReadLine()) != null) HostSession.Line(line);
		HostSession.End();
		return 0;
	}
}

// Boots and drives the game the way the host does; the tests use it in-process.
public static class HostSession
{
	public static Action<string> Output = Console.WriteLine;
	public static bool Ended { get; private set; }
	/// <summary>
	/// Scene builders are registered once per process; later Start calls reuse them and only reset
	/// statics and reboot.
	/// </summary>
	static bool registered;

	public static void Start(string firstScene = "Loader")
	{
		if (!registered) { Scenes.Register(); registered = true; }
		// Statics are snapshotted or restored before the engine boots, so the new run's scripts
		// start from the first run's values.
		RestartStatics();
		// Invariant culture makes number formatting and parsing use '.' whatever the machine's
		// locale is.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Ended = false;
		EngineHost.Boot(firstScene);
	}

	// A new start is a new run of the app: the game's static fields get back the values they had at the first start.
	static List<KeyValuePair<FieldInfo, object>> statics;

	static void RestartStatics()
	{
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			// Open generic types are skipped because their static fields cannot be read without
			// type arguments; const and readonly fields are left out because they are never reset.
			foreach (Type t in typeof(SplashManager).Assembly.GetTypes())
				if (!t.ContainsGenericParameters)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			return;
		}
		// Each restore stores a fresh copy, so a run that mutates a restored array or list never
		// changes the snapshot used by the next run.
		foreach (KeyValuePair<FieldInfo, object> kv in statics) kv.Key.SetValue(null, Copy(kv.Value));
	}

	/// <summary>
	/// Copies are shallow: arrays are cloned, and generic collections are rebuilt through their
	/// constructor that takes a collection, so a List&lt;int&gt; {1, 2} becomes a new list holding
	/// 1, 2 with the same elements. Any other value, including other objects, is shared.
	/// </summary>
	static object Copy(object v)
	{
		if (v is Array a) return a.Clone();
		if (v is System.Collections.ICollection && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	public static void End()
	{
		// End is idempotent, so quit, end of input and an engine quit request can all reach it
		// without reporting twice.
		if (Ended) return;
		Ended = true;
		EngineHost.Quit();
		Output("script exceptions: " + EngineHost.ExceptionCount);
	}

	public static void Run(IEnumerable<string> lines)
	{
		foreach (string l in lines) { if (Ended) break; Line(l); }
	}

	public static void Line(string line)
	{
		List<string> t = Split(line);
		// Blank lines and lines whose first word starts with # are ignored.
		if (t.Count == 0 || t[0].StartsWith("#")) return;
		try { Do(t, line); }
		catch (HostError e) { Output("host: " + e.Message + " (" + line.Trim() + ")"); }
		// A quit asked for by the game during this line ends the session right after the line.
		if (!Ended && EngineHost.QuitRequested) End();
	}

	class HostError : Exception { public HostError(string m) : base(m) { } }

	static void Do(List<string> t, string line)
	{
		string cmd = t[0].ToLowerInvariant();
		switch (cmd)
		{
			// "wait" alone runs one frame, and "wait N" runs N frames.
			case "wait": EngineHost.RunFrames(Arg(t, 1) == null ? 1 : int.Parse(t[1], CultureInfo.InvariantCulture)); break;
			case "tap": UICamera.Tap(Need(Arg(t, 1))); break;
			case "press": Press(t); break;
			case "mouse":
			{
				Vector3 p = new Vector3(Num(t, 2), Num(t, 3), 0f);
				EngineHost.SetMousePosition(p);
				// Only button 0 is driven; "move" just sets the position.
				if (t[1] == "down") EngineHost.SetMouseButton(0, true);
				else if (t[1] == "up") EngineHost.SetMouseButton(0, false);
				else if (t[1] != "move") throw new HostError("mouse down|move|up X Y");
				break;
			}
			case "touch":
			{
				TouchPhase ph = t[1] == "began" ? TouchPhase.Began : t[1] == "moved" ? TouchPhase.Moved : t[1] == "ended" ? TouchPhase.Ended : throw new HostError("touch began|moved|ended X Y");
				EngineHost.SetTouch(ph, new Vector2(Num(t, 2), Num(t, 3)));
				break;
			}
			case "key":
				// The key name matches case-insensitively, so "escape" gives KeyCode.Escape.
				if (!Enum.TryParse(Arg(t, 1) ?? "", true, out KeyCode k)) throw new HostError("no key " + Arg(t, 1));
				EngineHost.PressKey(k);
				break;
			case "type":
			{
				UIInput input = Need(Arg(t, 1)).GetComponent<UIInput>();
				if (input == null) throw new HostError("no UIInput on " + t[1]);
				// Words after the object name are joined with single spaces; a quoted word keeps
				// its inner spaces.
				input.value = string.Join(" ", t.Skip(2));
				input.Submit();
				break;
			}
			case "pause": EngineHost.Pause(true); break;
			case "resume": EngineHost.Pause(false); break;
			case "quit": End(); break;
			// The payload is the raw text after "remote KIND", so JSON keeps its quotes, which
			// Split would strip.
			case "remote": Remote(Arg(t, 1), Rest(line, 2)); break;
			case "show": Output(Show()); break;
			default: throw new HostError("unknown line");
		}
	}

	// The screen: the scene's name and every active label's text.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder("scene: " + Application.loadedLevelName);
		foreach (UILabel l in Labels())
			sb.Append("\nlabel " + l.gameObject.name + ": " + l.text.Replace("\n", "\\n"));
		return sb.ToString();
	}

	public static IEnumerable<UILabel> Labels()
	{
		return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text) && Visible(l.transform));
	}

	// A label under a panel or widget at alpha 0 (a hidden popup) is not seen.
	static bool Visible(Transform t)
	{
		// The walk starts at the label's own transform, so a widget with alpha 0 on the label
		// itself also hides it.
		for (; t != null; t = t.parent)
			foreach (UIRect r in t.GetComponents<UIRect>())
				if (r.enabled && r.alpha <= 0f) return false;
		return true;
	}

	public static string Label(string name)
	{
		UILabel l = Labels().FirstOrDefault(x => x.gameObject.name == name);
		return l == null ? null : l.text;
	}

	// An active object by name, or by path "A/B" (each part a parent's name).
	public static GameObject Find(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		string[] parts = path.Split('/');
		foreach (Transform tr in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			// For path "Menu/Ok", a candidate must be named Ok and its parent Menu; ancestors
			// above the path's parts are not checked. The first match in FindObjectsOfType order
			// wins.
			if (!tr.gameObject.activeInHierarchy || tr.name != parts[parts.Length - 1]) continue;
			Transform p = tr.parent; int i = parts.Length - 2;
			// If the parents run out before the parts do, i stays at 0 or above and the candidate
			// is rejected.
			while (i >= 0 && p != null && p.name == parts[i]) { p = p.parent; i--; }
			if (i < 0) return tr.gameObject;
		}
		return null;
	}

	static GameObject Need(string name)
	{
		GameObject go = Find(name);
		if (go == null) throw new HostError("no active object " + name);
		return go;
	}

	// The raw text after the first n words (JSON keeps its quotes).
	static string Rest(string line, int n)
	{
		string s = line.TrimStart();
		// With n = 2, "remote push  {\"a\": 1} " gives "{\"a\": 1}".
		for (int i = 0; i < n; i++) { int sp = s.IndexOfAny(new[] { ' ', '\t' }); s = sp < 0 ? "" : s.Substring(sp).TrimStart(); }
		return s.TrimEnd();
	}

	static string Arg(List<string> t, int i) { return i < t.Count ? t[i] : null; }

	static float Num(List<string> t, int i)
	{
		if (i >= t.Count || !float.TryParse(t[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) throw new HostError("number expected");
		return f;
	}

	// press Type.Method [ARG ...]: public methods only; Type may be Type@Object to pick the component on a named object.
	static void Press(List<string> t)
	{
		string spec = Arg(t, 1) ?? "";
		// The last dot splits the type from the method, so a dotted type name such as "A.B.Go"
		// gives type "A.B" and method "Go".
		int dot = spec.LastIndexOf('.');
		if (dot <= 0) throw new HostError("press Type.Method [ARG ...]");
		string typeName = spec.Substring(0, dot), method = spec.Substring(dot + 1), on = null;
		int at = typeName.IndexOf('@');
		if (at > 0) { on = typeName.Substring(at + 1); typeName = typeName.Substring(0, at); }
		// The type is looked up in the game's assembly first, then in the UI library's, then in
		// the engine's.
		Type type = typeof(SplashManager).Assembly.GetType(typeName) ?? typeof(UILabel).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType(typeName);
		if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) throw new HostError("no script type " + typeName);
		MonoBehaviour target = (on != null ? new[] { Need(on).GetComponent(type) } : UnityEngine.Object.FindObjectsOfType(type))
			.OfType<MonoBehaviour>().FirstOrDefault(c => c != null && c.enabled && c.gameObject.activeInHierarchy);
		if (target == null) throw new HostError("no active " + typeName);
		List<string> args = t.Skip(2).ToList();
		// Overloads with the same argument count are tried in reflection order, and the first
		// whose arguments all convert is invoked.
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method && m.GetParameters().Length == args.Count))
		{
			object[] vals = Convert(m.GetParameters(), args);
			if (vals == null) continue;
			EngineHost.Invoke(target, m, vals);
			return;
		}
		throw new HostError("no method " + method + " taking " + string.Join(" ", args));
	}

	static object[] Convert(ParameterInfo[] ps, List<string> args)
	{
		object[] vals = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type pt = ps[i].ParameterType; string a = args[i];
			// The word null is passed as null only for reference-type parameters; for value types
			// it goes through conversion and usually fails.
			if (a == "null" && !pt.IsValueType) { vals[i] = null; continue; }
			if (pt == typeof(GameObject) || typeof(Component).IsAssignableFrom(pt))
			{
				GameObject go = Find(a);
				if (go == null) return null;
				vals[i] = pt == typeof(GameObject) ? go : (object)go.GetComponent(pt);
				// A named object without the requested component rejects this overload rather than
				// passing null.
				if (vals[i] == null) return null;
			}
			else if (pt == typeof(string)) vals[i] = a;
			else if (pt.IsEnum) { try { vals[i] = Enum.Parse(pt, a, true); } catch (ArgumentException) { return null; } }
			else
			{
				// For example "3.5" becomes a float 3.5, while "abc" for an int throws
				// FormatException, which rejects the overload.
				try { vals[i] = System.Convert.ChangeType(a, pt, CultureInfo.InvariantCulture); }
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return null; }
			}
		}
		return vals;
	}

	// The analytics service's server side: an in-app message button's action, a push, the app opened from a push.
	static void Remote(string kind, string text)
	{
		var sdk = SwrveComponent.Instance.SDK;
		if (kind == "action") sdk.DeliverAction(text);
		else if (kind == "push") sdk.DeliverPush(text);
		else if (kind == "open") sdk.DeliverOpenedPush(text);
		else throw new HostError("remote action|push|open ...");
	}

	// Words separated by spaces; "..." keeps spaces inside one word.
	static List<string> Split(string line)
	{
		// A quote toggles quoting and starts a word, so "" yields an empty word. The quote
		// characters themselves are dropped, and an unclosed quote runs to the end of the line.
		// For example, tap "Play Button" gives ["tap", "Play Button"].
		List<string> r = new List<string>(); StringBuilder cur = null; bool q = false;
		foreach (char c in line ?? "")
		{
			if (c == '"') { q = !q; cur = cur ?? new StringBuilder(); }
			else if (char.IsWhiteSpace(c) && !q) { if (cur != null) { r.Add(cur.ToString()); cur = null; } }
			else (cur = cur ?? new StringBuilder()).Append(c);
		}
		if (cur != null) r.Add(cur.ToString());
		return r;
	}
}
