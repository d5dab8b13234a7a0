// Stand-in for NGUI's helpers NGUITools and NGUIMath, the Localization table and UI2DSpriteAnimation.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent) { return AddChild(parent, (GameObject)null); }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject("GameObject");
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		// The object takes the full type name here, so AddChild<UILabel> gives "UILabel". NGUI
		// names it through GetTypeName, which drops a leading "UI" and gives "Label".
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static void Broadcast(string funcName) { Broadcast(funcName, null); }

	public static void Broadcast(string funcName, object param)
	{
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t == null || !t.gameObject.activeInHierarchy) continue;
			if (param == null) t.gameObject.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else t.gameObject.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}

public static class NGUIMath
{
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		return Calc(trans, null);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		return Calc(trans, trans);
	}

	static Bounds Calc(Transform trans, Transform relativeTo)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 c = relativeTo != null ? relativeTo.InverseTransformPoint(wc) : wc;
				if (!any) { min = max = c; any = true; continue; }
				min = new Vector3(Mathf.Min(min.x, c.x), Mathf.Min(min.y, c.y), Mathf.Min(min.z, c.z));
				max = new Vector3(Mathf.Max(max.x, c.x), Mathf.Max(max.y, c.y), Mathf.Max(max.z, c.z));
			}
		}
		if (!any) return new Bounds(relativeTo != null ? Vector3.zero : trans.position, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}
}

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mDict;

	static bool Load()
	{
		if (mDict != null) return mDict.Count > 0 || mLanguages.Length > 0;
		mDict = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		string text = asset != null ? asset.text : null;
		if (string.IsNullOrEmpty(text)) return false;
		if (text[0] == '\uFEFF') text = text.Substring(1);
		List<List<string>> rows = ParseCsv(text);
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			mDict[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
		}
		return true;
	}

	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') cell.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
				continue;
			}
			if (ch == '"') { quoted = true; any = true; }
			else if (ch == ',') { row.Add(Unescape(cell)); cell.Length = 0; any = true; }
			else if (ch == '\r' || ch == '\n')
			{
				if (any || cell.Length > 0) { row.Add(Unescape(cell)); rows.Add(row); }
				row = new List<string>(); cell.Length = 0; any = false;
			}
			else { cell.Append(ch); any = true; }
		}
		if (any || cell.Length > 0) { row.Add(Unescape(cell)); rows.Add(row); }
		return rows;
	}

	static string Unescape(StringBuilder sb) { return sb.ToString().Replace("\\n", "\n"); }

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get
		{
			Load();
			string saved = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : null;
			if (saved != null && System.Array.IndexOf(mLanguages, saved) >= 0) return saved;
			return mLanguages.Length > 0 ? mLanguages[0] : "English";
		}
		set
		{
			Load();
			if (string.IsNullOrEmpty(value)) return;
			// This stub only stores the name. NGUI's setter also selects that language and
			// broadcasts OnLocalize, so localized labels refresh at once. Here, shown texts change
			// only where Get is called again.
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static bool Exists(string key) { Load(); return key != null && mDict.ContainsKey(key); }

	public static string Get(string key)
	{
		if (key == null) return null;
		string[] vals;
		if (!Load() || !mDict.TryGetValue(key, out vals)) return key;
		int i = System.Array.IndexOf(mLanguages, language);
		if (i >= 0 && i < vals.Length && !string.IsNullOrEmpty(vals[i])) return vals[i];
		return vals.Length > 0 ? vals[0] : key;
	}
}

public class UI2DSpriteAnimation : MonoBehaviour
{
	public int framerate = 20;
	public bool ignoreTimeScale = true;
	public bool loop = true;
	public Sprite[] frames;

	int mIndex;
	float mTime;
	bool mDone;

	public bool isPlaying { get { return enabled && !mDone; } }
	public int frameIndex { get { return mIndex; } set { mIndex = value; } }

	protected virtual void Start() { Play(); }

	public void Play()
	{
		if (frames == null || frames.Length == 0) return;
		if (mDone) { mIndex = framerate < 0 ? frames.Length - 1 : 0; mDone = false; }
		enabled = true;
		UpdateSprite();
	}

	public void Pause() { enabled = false; }

	public void ResetToBeginning() { mIndex = framerate < 0 ? frames.Length - 1 : 0; mDone = false; mTime = 0f; UpdateSprite(); }

	protected virtual void Update()
	{
		if (frames == null || frames.Length < 2 || framerate == 0) return;
		// This stub always uses scaled Time.deltaTime, whatever ignoreTimeScale says, so the
		// animation stops when Time.timeScale is 0. NGUI uses unscaled time when ignoreTimeScale
		// is set.
		mTime += Time.deltaTime;
		float step = 1f / Mathf.Abs(framerate);
		while (mTime >= step && !mDone)
		{
			mTime -= step;
			int next = mIndex + (framerate > 0 ? 1 : -1);
			if (next < 0 || next >= frames.Length)
			{
				if (!loop) { mDone = true; enabled = false; break; }
				next = framerate > 0 ? 0 : frames.Length - 1;
			}
			mIndex = next;
			UpdateSprite();
		}
	}

	void UpdateSprite()
	{
		if (frames == null || mIndex < 0 || mIndex >= frames.Length) return;
		UI2DSprite s = GetComponent<UI2DSprite>();
		if (s != null) { s.sprite2D = frames[mIndex]; return; }
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr != null) sr.sprite = frames[mIndex];
	}
}
