// Stands in for Unity's MonoBehaviour and coroutines (Coroutine, WaitForSeconds, WaitForEndOfFrame).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		/// <summary>Runs at once to the first yield; later steps run in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

		/// <summary>Finds the method by name up the type hierarchy, private ones included.</summary>
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (System.Type t = GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(methodName, all);
				if (m == null) continue;
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
				return Run((IEnumerator)m.Invoke(this, args), methodName);
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		Coroutine Run(IEnumerator routine, string methodName)
		{
			if (owner != null && !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			PlayerLoop.coroutines.Add(co);
			co.Resume();
			return co;
		}

		/// <summary>Stops every coroutine this behaviour started under that name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in PlayerLoop.coroutines)
				if (co.owner == this && co.methodName == methodName) co.done = true;
		}

		/// <summary>Stops only the coroutine running that very iterator.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in PlayerLoop.coroutines)
				if (co.owner == this && co.routine == routine) co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in PlayerLoop.coroutines)
				if (co.owner == this) co.done = true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		internal bool atEndOfFrame;
		internal int readyFrame;
		internal double readyTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal void Resume()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (System.Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				done = true;
				return;
			}
			object wait = routine.Current;
			atEndOfFrame = wait is WaitForEndOfFrame;
			// Any other yielded value, a Coroutine or a nested IEnumerator included, only waits
			// until the next frame here, while Unity waits for that coroutine to finish.
			readyFrame = atEndOfFrame ? PlayerLoop.frame : PlayerLoop.frame + 1;
			readyTime = wait is WaitForSeconds w ? PlayerLoop.Now + w.seconds : 0;
		}
	}
}
