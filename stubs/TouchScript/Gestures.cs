// Stand-in for TouchScript's gestures (TouchScript.Gestures): press, release, tap, long press and pan,
// fed by the one touch TouchScript.TouchSimulator presses, moves and releases.
using System;
using UnityEngine;
using TouchScript.Hit;

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		/// <summary>Only touches on this object itself reach the gesture, not touches on its children.</summary>
		public bool IgnoreChildren { get; set; }

		/// <summary>The gesture stays silent during a touch in which that gesture was recognized.</summary>
		public Gesture RequireGestureToFail { get; set; }

		internal bool touched;      // this gesture got the current touch
		internal bool recognized;   // it fired during the current touch

		/// <summary>
		/// A 2D hit at the touch point while the touch is on this object (TouchSimulator.IsOn); none otherwise.
		/// </summary>
		public bool GetTargetHitResult(out ITouchHit hit)
		{
			hit = null;
			if (touched && TouchSimulator.IsOn(gameObject))
				hit = new TouchHit2D(TouchSimulator.Point);
			return hit != null;
		}

		internal virtual void TouchBegan() { }
		internal virtual void TouchMoved() { }
		internal virtual void TouchEnded() { }

		protected void Fire(EventHandler<EventArgs> handler)
		{
			if (!enabled || !gameObject.activeInHierarchy)
				return;
			if (RequireGestureToFail != null && RequireGestureToFail.recognized)
				return;
			recognized = true;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	public class PressGesture : Gesture
	{
		public event EventHandler<EventArgs> Pressed;

		internal override void TouchBegan() { Fire(Pressed); }
	}

	public class ReleaseGesture : Gesture
	{
		public event EventHandler<EventArgs> Released;

		internal override void TouchEnded() { Fire(Released); }
	}

	/// <summary>A tap is a touch released on the object; NumberOfTapsRequired taps, each begun within 0.3 s of the last one's end.</summary>
	public class TapGesture : Gesture
	{
		const float TimeBetweenTaps = 0.3f;

		public event EventHandler<EventArgs> Tapped;
		public int NumberOfTapsRequired { get; set; } = 1;

		int taps;
		float lastTapEnd;

		internal override void TouchBegan()
		{
			if (taps > 0 && Time.time - lastTapEnd > TimeBetweenTaps)
				taps = 0;
		}

		internal override void TouchEnded()
		{
			if (!TouchSimulator.IsOn(gameObject))
			{
				taps = 0;
				return;
			}
			taps++;
			lastTapEnd = Time.time;
			if (taps >= NumberOfTapsRequired)
			{
				taps = 0;
				Fire(Tapped);
			}
		}
	}

	/// <summary>Fires once the touch has been held 0.5 s, checked each frame.</summary>
	public class LongPressGesture : Gesture
	{
		const float TimeToPress = 0.5f;

		public event EventHandler<EventArgs> LongPressed;

		void Update()
		{
			if (touched && !recognized && Time.time - TouchSimulator.PressTime >= TimeToPress - 0.0001f)
				Fire(LongPressed);
		}
	}

	/// <summary>Fires each time the touch moves.</summary>
	public class PanGesture : Gesture
	{
		public event EventHandler<EventArgs> Panned;

		internal override void TouchMoved() { Fire(Panned); }
	}
}
