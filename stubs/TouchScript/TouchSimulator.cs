// Stand-in for TouchScript's touch input: the entry point through which the Player presses, moves and
// releases one touch on an object (the object the touch library's hit test would have found).
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;

namespace TouchScript
{
	public static class TouchSimulator
	{
		static readonly List<Gesture> gestures = new List<Gesture>();
		static Vector2 pressPoint;

		/// <summary>Where the touch is now (world units).</summary>
		public static Vector2 Point { get; private set; }
		/// <summary>Time.time of the last press.</summary>
		public static float PressTime { get; private set; }

		/// <summary>
		/// The touch begins on target: the gestures of the target and those of its parents that do not
		/// IgnoreChildren get it; their press gestures fire.
		/// </summary>
		public static void Press(GameObject target, Vector2 worldPoint)
		{
			gestures.Clear();
			Point = pressPoint = worldPoint;
			PressTime = Time.time;
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				foreach (Gesture g in t.GetComponents<Gesture>())
				{
					if (t != target.transform && g.IgnoreChildren)
						continue;
					if (!g.enabled || !g.gameObject.activeInHierarchy)
						continue;
					g.touched = true;
					g.recognized = false;
					gestures.Add(g);
				}
			}
			foreach (Gesture g in gestures.ToArray())
				g.TouchBegan();
		}

		/// <summary>The touch moves to worldPoint; pan gestures that got it fire.</summary>
		public static void Move(Vector2 worldPoint)
		{
			if (worldPoint == Point)
				return;
			Point = worldPoint;
			foreach (Gesture g in gestures.ToArray())
				g.TouchMoved();
		}

		/// <summary>The touch ends where it is: taps and releases fire.</summary>
		public static void Release()
		{
			Gesture[] ended = gestures.ToArray();
			foreach (Gesture g in ended)
				g.TouchEnded();
			foreach (Gesture g in ended)
				g.touched = false;
			gestures.Clear();
		}

		/// <summary>
		/// The touch is on obj while it has not moved from where it was pressed, or when its point lies within
		/// obj's own SpriteRenderer bounds; an object without a SpriteRenderer counts the touch as on it.
		/// </summary>
		internal static bool IsOn(GameObject obj)
		{
			if (Point == pressPoint)
				return true;
			SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
			if (sprite == null)
				return true;
			Bounds b = sprite.bounds;
			return Point.x >= b.min.x && Point.x <= b.max.x && Point.y >= b.min.y && Point.y <= b.max.y;
		}
	}
}
