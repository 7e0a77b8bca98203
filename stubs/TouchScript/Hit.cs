// Stand-in for TouchScript's hit results (TouchScript.Hit): what a touch hit on an object.
using UnityEngine;

namespace TouchScript.Hit
{
	public interface ITouchHit
	{
	}

	public interface ITouchHit2D : ITouchHit
	{
		/// <summary>The touch point in world units.</summary>
		Vector2 Point { get; }
	}

	internal class TouchHit2D : ITouchHit2D
	{
		public Vector2 Point { get; private set; }

		public TouchHit2D(Vector2 point)
		{
			Point = point;
		}
	}
}
