// Stands in for Unity's Transform and RectTransform: the object hierarchy, named paths, and positions and
// scales (no rotation).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			// Unlike Unity, the parent's rotation plays no part here.
			get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			set => localPosition = parentTransform == null ? value : Unscale(value - parentTransform.position, parentTransform.lossyScale);
		}

		static Vector3 Unscale(Vector3 v, Vector3 s) =>
			new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}

		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = world;
			PlayerLoop.Refresh(gameObject);
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		/// <summary>A descendant by "a/b/c" path; inactive children are included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) => Find(path);

		internal void TakeOver(Transform old)
		{
			localPosition = old.localPosition;
			localScale = old.localScale;
			parentTransform = old.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children = old.children;
			foreach (Transform child in children) child.parentTransform = this;
			old.destroyed = true;
		}
	}

	/// <summary>Anchors and pivot at the centre: the rect is sizeDelta around localPosition.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		/// <summary>
		/// This stub's Rect holds only height; Unity's also has x, y and width.
		/// </summary>
		public Rect rect => new Rect(sizeDelta.y);

		public Vector2 offsetMin
		{
			get => (Vector2)localPosition - sizeDelta / 2;
			set => SetEdges(value, offsetMax);
		}

		public Vector2 offsetMax
		{
			get => (Vector2)localPosition + sizeDelta / 2;
			set => SetEdges(offsetMin, value);
		}

		void SetEdges(Vector2 min, Vector2 max)
		{
			sizeDelta = max - min;
			Vector2 centre = (min + max) / 2;
			localPosition = new Vector3(centre.x, centre.y, localPosition.z);
		}
	}

	public struct Rect
	{
		public float height { get; }
		internal Rect(float height) { this.height = height; }
	}
}
