// Stand-in for the engine's MonoBehaviour and yield instructions (UnityEngine): coroutines, Invoke, print.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal string m_Method;
        internal bool m_Done;
        internal int m_Kind, m_Frame;   // kinds: 0 next frame, 1 seconds, 2 end of frame, 3 fixed step, 4 wait on object
        internal double m_Until;
        internal object m_WaitOn;
        internal Coroutine() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_Live;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>
        /// This is stored only and nothing here reads it, whereas in Unity false skips the GUI
        /// layout pass for OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMessage(GetType(), methodName, value, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException ex) { Engine.LogException(ex.InnerException ?? ex); return null; }
            return Engine.StartCoroutine(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) Engine.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) Engine.StopCoroutine(c);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_Coroutines.ToArray()) if (c.m_Method == methodName) Engine.StopCoroutine(c);
        }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) Engine.StopCoroutine(c); }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
