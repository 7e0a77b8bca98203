// Stands in for Unity's player loop: scene load, the frame (Start, Update, coroutines, end of frame,
// destroys), Unity's messages found by reflection, and Time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Driven by the Player: LoadScene once the scene is built, then Step for each frame.</summary>
	public static class PlayerLoop
	{
		public const double FrameSeconds = 1.0 / 60;

		public static bool QuitRequested { get; internal set; }

		internal static bool sceneLoaded;
		internal static int buildDepth;   // > 0 while a prefab factory runs: no messages yet
		internal static int prefabDepth;  // > 0 while Resources.Load builds a prefab: kept out of the scene
		internal static int frame;
		internal static double Now => frame * FrameSeconds;
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();

		/// <summary>The objects built so far get Awake and OnEnable as at scene load (active ones).</summary>
		public static void LoadScene()
		{
			sceneLoaded = true;
			foreach (GameObject go in sceneObjects.ToArray())
				if (go.transform.parentTransform == null) Refresh(go);
		}

		/// <summary>One frame of 1/60 s.</summary>
		public static void Step()
		{
			frame++;
			Input.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.isOn && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.isOn && mb.started) Send(mb, "Update");
			ResumeCoroutines(false);
			ResumeCoroutines(true);
			DestroyQueued();
			AudioSource.PlayDue();
			Input.EndFrame();
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.atEndOfFrame != endOfFrame || co.readyFrame > frame || Now < co.readyTime - 1e-6) continue;
				if (co.owner.destroyed) co.done = true;
				else co.Resume();
			}
			coroutines.RemoveAll(co => co.done);
		}

		static bool Live(GameObject go) => sceneLoaded && buildDepth == 0 && !go.prefab && !go.destroyed;

		/// <summary>Brings the messages of an object and its children in line with their active state.</summary>
		internal static void Refresh(GameObject go)
		{
			if (!Live(go)) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) RefreshBehaviour(mb);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		/// <summary>Awake when first active in the hierarchy, then OnEnable/OnDisable as active and enabled change.</summary>
		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			if (go == null || !Live(go) || mb.destroyed) return;
			if (go.activeInHierarchy && !mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			bool on = go.activeInHierarchy && mb.enabled && !mb.destroyed;
			if (on && !mb.isOn)
			{
				mb.isOn = true;
				Send(mb, "OnEnable");
			}
			else if (!on && mb.isOn)
			{
				mb.isOn = false;
				Send(mb, "OnDisable");
			}
			if (!go.activeInHierarchy) mb.StopAllCoroutines();
		}

		/// <summary>Builds a copy with a prefab factory; its objects get their messages once it is whole.</summary>
		internal static GameObject Build(Func<GameObject> build)
		{
			int first = sceneObjects.Count;
			buildDepth++;
			GameObject root;
			try { root = build(); }
			finally { buildDepth--; }
			if (buildDepth == 0)
				foreach (GameObject go in sceneObjects.GetRange(first, sceneObjects.Count - first))
					if (go.transform.parentTransform == null) Refresh(go);
			return root;
		}

		static void DestroyQueued()
		{
			Object[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in queue)
			{
				if (obj.destroyed) continue;
				if (obj is GameObject go)
				{
					go.transform.parentTransform?.children.Remove(go.transform);
					DestroyObject(go);
				}
				else if (obj is Component c)
				{
					DestroyComponent(c);
					c.owner.components.Remove(c);
				}
			}
		}

		static void DestroyObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
			go.destroyed = true;
			sceneObjects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.isOn)
				{
					mb.isOn = false;
					Send(mb, "OnDisable");
				}
				if (mb.awoken) Send(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls a Unity message: any access modifier, the most-derived declaration only.</summary>
		static void Send(MonoBehaviour mb, string message)
		{
			Type type = mb.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
					method = t.GetMethod(message, all, null, Type.EmptyTypes, null);
				messages[(type, message)] = method;
			}
			if (method == null) return;
			try { method.Invoke(mb, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	public static class Time
	{
		public static float time => (float)PlayerLoop.Now;
		public static float deltaTime => (float)PlayerLoop.FrameSeconds;
	}
}
