// Stand-in for the game engine's MonoBehaviour: coroutines and Invoke, run by Engine.
using System.Collections;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			// On an inactive object this returns null with no log, while Unity also logs an error
			// that the coroutine could not be started.
			if (routine == null || !gameObject.activeInHierarchy) { return null; }
			var co = new Coroutine(this, routine);
			Engine.start_coroutine(co);
			return co;
		}
		/// <summary>
		/// If no such method is found, Engine.call gives null and no coroutine starts, with no log;
		/// Unity logs an error that the coroutine could not be started.
		/// </summary>
		public Coroutine StartCoroutine(string method) { return StartCoroutine((IEnumerator)Engine.call(this, method, null)); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.stop(); } }
		public void StopCoroutine(IEnumerator routine) { Engine.stop_coroutines(this, c => c.m_root == routine); }
		public void StopCoroutine(string method) { Engine.stop_coroutines(this, c => c.m_method == method); }
		public void StopAllCoroutines() { Engine.stop_coroutines(this, c => true); }

		public void Invoke(string method, float time) { Engine.invoke(this, method, time, -1); }
		public void InvokeRepeating(string method, float time, float repeat) { Engine.invoke(this, method, time, repeat); }
		public void CancelInvoke() { Engine.cancel_invoke(this, null); }
		public void CancelInvoke(string method) { Engine.cancel_invoke(this, method); }
		public bool IsInvoking(string method) { return Engine.is_invoking(this, method); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		readonly float m_until;
		public WaitForSecondsRealtime(float seconds) { m_until = Time.realtimeSinceStartup + seconds; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
	}
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly string m_method;
		internal readonly System.Collections.Generic.Stack<IEnumerator> m_stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object m_wait;
		internal float m_wait_until;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			m_owner = owner;
			m_root = routine;
			m_method = routine.GetType().Name;
			int open = m_method.IndexOf('<'), close = m_method.IndexOf('>');
			if (open >= 0 && close > open) { m_method = m_method.Substring(open + 1, close - open - 1); }
			m_stack.Push(routine);
		}

		internal void stop() { m_done = true; m_stack.Clear(); }

		// True when the coroutine may run on in this phase.
		internal bool ready(Engine.Phase phase) {
			if (m_done) { return false; }
			switch (m_wait) {
				case null: return phase == Engine.Phase.Update;
				case WaitForSeconds _: return phase == Engine.Phase.Update && Time.time >= m_wait_until;
				case WaitForEndOfFrame _: return phase == Engine.Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Engine.Phase.Fixed;
				case Coroutine other: return phase == Engine.Phase.Update && other.m_done;
				case AsyncOperation op: return phase == Engine.Phase.Update && op.isDone;
				default: return phase == Engine.Phase.Update;
			}
		}

		// Runs until the next yield; nested enumerators run at once, as in the engine.
		internal void step() {
			m_wait = null;
			while (m_stack.Count > 0 && !m_done) {
				IEnumerator top = m_stack.Peek();
				if (!top.MoveNext()) { if (m_stack.Count > 0) { m_stack.Pop(); } continue; }
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
				if (current is CustomYieldInstruction custom) {
					if (!custom.keepWaiting) { continue; }
					m_stack.Push(custom);
					m_wait = null;
					return;
				}
				m_wait = current;
				if (current is WaitForSeconds w) { m_wait_until = Time.time + w.m_seconds; }
				return;
			}
			m_done = true;
		}
	}
}
