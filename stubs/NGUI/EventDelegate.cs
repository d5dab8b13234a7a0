// Stand-in for NGUI's EventDelegate: a callback or a (target, method name) pair kept in event lists and executed in order.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		public Type expectedType = typeof(void);
		object mValue; bool mHasValue;
		public Parameter() { }
		public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { value = val; }
		public object value
		{
			get
			{
				if (mHasValue) return mValue;
				object o = obj;
				if (obj != null && !string.IsNullOrEmpty(this.field))
				{
					Type t = obj.GetType();
					const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					FieldInfo fi = t.GetField(this.field, f);
					if (fi != null) o = fi.GetValue(obj);
					else { PropertyInfo pi = t.GetProperty(this.field, f); o = pi != null ? pi.GetValue(obj, null) : null; }
				}
				if (o == null || expectedType == typeof(void) || expectedType.IsInstanceOfType(o)) return o;
				if (expectedType == typeof(GameObject) && o is Component c) return c.gameObject;
				if (typeof(Component).IsAssignableFrom(expectedType) && o is GameObject go) return go.GetComponent(expectedType);
				return o;
			}
			set { mValue = value; mHasValue = true; }
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	MethodInfo mMethod;
	Parameter[] mParameters;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { Set(value, mMethodName); } }
	public string methodName { get { return mMethodName; } set { Set(mTarget, value); } }

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				ParameterInfo[] ps = Resolve() != null ? mMethod.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[ps.Length];
				for (int i = 0; i < ps.Length; i++) mParameters[i] = new Parameter { expectedType = ps[i].ParameterType };
			}
			return mParameters;
		}
	}

	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }
	public bool isEnabled { get { return mCallback != null || (mTarget != null && mTarget.enabled); } }

	public void Set(Callback call)
	{
		Clear();
		mCallback = call;
		if (call != null) { mTarget = call.Target as MonoBehaviour; mMethodName = call.Method.Name; }
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target; mMethodName = methodName;
	}

	public void Clear() { mTarget = null; mMethodName = null; mCallback = null; mMethod = null; mParameters = null; }

	MethodInfo Resolve()
	{
		if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
			for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == mMethodName) { mMethod = m; break; }
		return mMethod;
	}

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || Resolve() == null) return false;
		Parameter[] ps = parameters;
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) args[i] = ps[i].value;
		try { mMethod.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
		return true;
	}

	public override string ToString() { return mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : (mMethodName ?? "[delegate]"); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			i++;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear(); list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear(); list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.mCallback == callback) return d;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		// This stub adds the given instance itself, finds duplicates by reference and overwrites
		// that instance's oneShot. NGUI instead compares target and method name and adds a new
		// copy, leaving the passed delegate unchanged.
		if (list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && d.mCallback == callback);
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }
}
