/*
 * Serves as the base for popups that animate a FullScreenPopup child in and out with named
 * Animation clips while fading a Background sprite. Awake centres the popup on the main camera and
 * records the background colour as the fade target. Show activates the content, plays the show
 * clip and fades the background in over that clip's length. Hide starts two coroutines that play
 * the hide clip, deactivate the content when it ends and fade the background out. IsActive becomes
 * true at once on Show but false only after the hide clip has finished.
 */
using System.Collections;
using UnityEngine;

namespace Torvotor.Percussion.Popups
{
    public class PopupBase : MonoBehaviour
    {
        //PUBLIC FIELDS----------------------------------------------------------
        #region Public Properties

		//FUNCTION--------------------------------------------------------------
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        #endregion

        //PROTECTED FIELDS------------------------------------------------------
        #region Protected Properties

        //FUNCTION--------------------------------------------------------------
 		protected GameObject FullScreenPopup
 		{
 			get {
 				if (fullScreenPopup == null) {
 					// Expects a child named FullScreenPopup; the popup content and its Animation
 					// component live under it.
 					fullScreenPopup = transform.Find ("FullScreenPopup").gameObject;
 				}

 				return fullScreenPopup;
 			}
 		}

        #endregion
        

        //PRIVATE FIELDS--------------------------------------------------------
        #region Private Properties

        //FUNCTION--------------------------------------------------------------
        SpriteRenderer BackgroundSprite
        {
            get
            {
                if (backgroundSprite == null)
                {
                    backgroundSprite = transform.Find ("Background").GetComponent<SpriteRenderer> ();
                }

                return backgroundSprite;
            }
        }

        //FUNCTION--------------------------------------------------------------
        Animation PopupAnimation
        {
            get
            {
                // ReferenceEquals skips Unity's overloaded null check, so the component is fetched
                // only while the field holds a real null.
                if (ReferenceEquals(popupAnimation, null))
                {
                    popupAnimation = FullScreenPopup.GetComponent<Animation>();
                }

                return popupAnimation;
            }
        }

        //FUNCTION--------------------------------------------------------------
        float timeHideAnimation
        {
            // Fade lengths are read from the clip lengths, so each background fade lasts as long
            // as its matching animation.
            get { return PopupAnimation.GetClip(hideAnimationName).length; }
        }

        //FUNCTION--------------------------------------------------------------
        float timeShowAnimation
        {
            get { return PopupAnimation.GetClip(showAnimationName).length; }
        }

        #endregion


        //PRIVATE FIELDS--------------------------------------------------------
        #region Private Fields

		private GameObject fullScreenPopup;
		private SpriteRenderer backgroundSprite;
        private Animation popupAnimation;

        protected bool isActive;

        private const string hideAnimationName = "hideDefaultPopup";
        private const string showAnimationName = "showDefaultPopup";

        private Color baseBackgroundColor;

        #endregion

        //MONOBEHAVIOURS--------------------------------------------------------
        #region MonoBehaviour inherited Methods

		//FUNCTION--------------------------------------------------------------
        protected void Awake()
        {
			// Only x and y follow the main camera; the popup's own z is kept so its depth is
			// unchanged.
			transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);

			// Captured once, so every fade returns to the colour the sprite had at Awake.
			baseBackgroundColor = BackgroundSprite.color;
        }

        #endregion

        //MONOBEHAVIOURS--------------------------------------------------------
        #region user-defined Methods

		//FUNCTION--------------------------------------------------------------
        public void Show()
        {
			FullScreenPopup.SetActive (true);

            IsActive = true;

            PopupAnimation.Play(showAnimationName);

            // Coroutines here are started by method name, so renaming backgroundShow,
            // backgroundHide or hide breaks these calls without a compile error.
            StartCoroutine("backgroundShow");
        }

		//FUNCTION--------------------------------------------------------------
        public void Hide()
        {
            StartCoroutine("hide");

            StartCoroutine("backgroundHide");

        }

        //COROUTINES------------------------------------------------------------
        #region Private Methods

		//FUNCTION--------------------------------------------------------------
        private IEnumerator hide()
        {
            PopupAnimation.Play(hideAnimationName);
            yield return new WaitForSeconds(timeHideAnimation);
			FullScreenPopup.SetActive (false);
            // Cleared only after waiting out the clip, so IsActive stays true while the hide
            // animation plays.
            IsActive = false;
        }

		//FUNCTION--------------------------------------------------------------
        IEnumerator backgroundHide()
        {
            float elapsedTime = 0.0f;
            float time = timeHideAnimation;

            BackgroundSprite.color = baseBackgroundColor;

            while (elapsedTime < time)
            {
                // Each frame lerps from the current colour, not the start colour, by
                // elapsedTime/time, so the fade speeds up toward the end; with time 0.5, at 0.25 s
                // the colour moves halfway from where it is to clear.
                BackgroundSprite.color = Color.Lerp(BackgroundSprite.color, Color.clear, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact target because the loop can end before the lerp fraction reaches
            // 1.
            BackgroundSprite.color = Color.clear;
            BackgroundSprite.gameObject.SetActive(false);
        }

		//FUNCTION--------------------------------------------------------------
        IEnumerator backgroundShow()
        {
            float elapsedTime = 0.0f;
            float time = timeShowAnimation;

            BackgroundSprite.gameObject.SetActive (true);
            // Starts from clear so the fade-in does not begin from whatever colour the sprite was
            // left with.
            BackgroundSprite.color = Color.clear;

            while (elapsedTime < time)
            {
                BackgroundSprite.color = Color.Lerp(BackgroundSprite.color, baseBackgroundColor, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            BackgroundSprite.color = baseBackgroundColor;
        }

        #endregion

        #endregion
    }
}
