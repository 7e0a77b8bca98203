/*
 * Turns press, pan and release gestures into a click. A press on the button's 2D hit starts a
 * touch, a pan marks it as dragged and turns panning off, and a release over the button raises
 * ButtonClick only if no pan happened. Any release turns panning back on for the next touch.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript;
using TouchScript.Hit;

namespace Torvotor.TorvotorGUI
{   
    [RequireComponent(typeof (ReleaseGesture))]
	[RequireComponent(typeof (PanGesture))]
	[RequireComponent(typeof (PressGesture))]
	public class UIButtonClick : UIBaseButton
    {
		protected PressGesture pressGesture;
		protected ReleaseGesture releaseGesture;
		protected PanGesture panGesture;
		
		protected bool wasPanned = false;
		
		/// <summary>
		/// Each listener asks its gesture for the target hit and passes it on only when it is a 2D
		/// hit. Other hit types are dropped, except on release.
		/// </summary>
		protected void PressedListener(object sender, EventArgs e) {
			PressGesture pressGesture = sender as PressGesture;
			ITouchHit hit;
			pressGesture.GetTargetHitResult(out hit);
			ITouchHit2D hit2D = hit as ITouchHit2D;
			if (hit2D != null)
			{
				this.TouchDown(hit2D);
			}
		}
		
		protected void ReleaseListener(object sender, EventArgs e) {
			ReleaseGesture releaseGesture = sender as ReleaseGesture;
			ITouchHit hit;
			releaseGesture.GetTargetHitResult(out hit);
			ITouchHit2D hit2D = hit as ITouchHit2D;
			if (hit2D != null)
			{
				this.TouchUp(hit2D);
			}
			else 
			{
				// A release without a 2D hit still turns panning back on, so a drag that ends off
				// the button does not leave panning disabled.
				OutOfButtonTouchUp();
			}
		}
		
		protected void PanListener(object sender, EventArgs e) {
			PanGesture panGesture = sender as PanGesture;
			ITouchHit hit;
			panGesture.GetTargetHitResult(out hit);
			ITouchHit2D hit2D = hit as ITouchHit2D;
			if (hit2D != null)
			{
				this.TouchMove(hit2D);
			}
		}
        
		
		protected virtual void Awake() {
			this.pressGesture = GetComponent<PressGesture>();
			this.releaseGesture = GetComponent<ReleaseGesture>();
			this.panGesture = GetComponent<PanGesture>();
			
			// Stops press and release from reacting to touches on child objects.
			this.pressGesture.IgnoreChildren = true;
			this.releaseGesture.IgnoreChildren = true;
		}

		protected override void OnEnable()
		{
			this.pressGesture.Pressed += PressedListener;
			this.releaseGesture.Released += ReleaseListener;
			this.panGesture.Panned += PanListener;
		}

		protected override void OnDisable()
		{
			this.pressGesture.Pressed -= PressedListener;
			this.releaseGesture.Released -= ReleaseListener;
			this.panGesture.Panned -= PanListener;
		}
        
		protected override void TouchDown(ITouchHit2D touch)
        {
            wasPanned = false;
            base.TouchDown(touch);
        }

		protected override void TouchUp(ITouchHit2D touch)
        {
            base.TouchUp(touch);
            // Panning is turned back on before the click check, ready for the next touch.
            panGesture.enabled = true;
            
            if (!wasPanned)
                ButtonClick();
            
        }

		protected override void TouchMove(ITouchHit2D touch)
        {

            wasPanned = true;
            base.TouchMove(touch);
            // Disabling pan after the first move stops further pan callbacks for this touch;
            // wasPanned already blocks the click.
            panGesture.enabled = false;
        }

		public virtual void OutOfButtonTouchUp ()
		{
			panGesture.enabled = true;
		}
           
    }
}
