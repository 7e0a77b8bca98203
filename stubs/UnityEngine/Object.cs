// Stands in for Unity's UnityEngine.Object: the base of everything the engine owns (name, destroyed state,
// Instantiate, Destroy, FindObjectOfType) and the attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A copy of a prefab that Resources.Load returned: built afresh by the prefab's factory.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
			Func<GameObject> build = Resources.FactoryOf(source);
			GameObject copy = PlayerLoop.Build(build);
			if (original is GameObject) return (T)(Object)copy;
			string path = PathBelow(source.transform, ((Component)(Object)original).transform);
			Transform target = path.Length == 0 ? copy.transform : copy.transform.Find(path);
			return (T)(Object)target.gameObject.ComponentOf(original.GetType());
		}

		static string PathBelow(Transform root, Transform t)
		{
			string path = "";
			for (; t != root; t = t.parentTransform)
				path = path.Length == 0 ? t.name : t.name + "/" + path;
			return path;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => PlayerLoop.destroyQueue.Add(obj);

		public static void DontDestroyOnLoad(Object target) { }

		/// <summary>An active, enabled component of T (or a subclass) in the scene.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in PlayerLoop.sceneObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is T found && (!(c is Behaviour b) || b.enabled))
						return found;
			}
			return null;
		}
	}

	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
