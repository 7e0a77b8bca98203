// Stands in for Unity's GameObject, Component and Behaviour: objects holding components, activation,
// and component lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool prefab;
		bool active = true;

		public Transform transform { get; internal set; }

		public GameObject(string name)
		{
			this.name = name;
			prefab = PlayerLoop.prefabDepth > 0;
			transform = new Transform();
			Attach(transform);
			if (!prefab) PlayerLoop.sceneObjects.Add(this);
		}

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			PlayerLoop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
				if (ComponentOf(req.type) == null) AddComponent(req.type);
			if (type == typeof(RectTransform)) return ToRectTransform();
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb) PlayerLoop.RefreshBehaviour(mb);
			return c;
		}

		void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		// Adding a RectTransform replaces the object's Transform, as in Unity.
		RectTransform ToRectTransform()
		{
			Transform old = transform;
			if (old is RectTransform r) return r;
			var rect = new RectTransform();
			rect.owner = this;
			rect.TakeOver(old);
			components[components.IndexOf(old)] = rect;
			transform = rect;
			return rect;
		}

		internal Component ComponentOf(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found) return found;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T found) list.Add(found);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default;
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default;
		}

		/// <summary>Of active objects only, unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (c is T found) list.Add(found);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentTransform)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) PlayerLoop.RefreshBehaviour(mb);
			}
		}
	}
}
