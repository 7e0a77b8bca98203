using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Torvotor.TorvotorGUI
{
    /// <summary>
    /// A Slider that also tells when the finger leaves it, so a value can be stored once on release
    /// instead of on every change while dragging.
    /// </summary>
    public class GUISlider : Slider, IPointerUpHandler
    {
        public delegate void SliderRelease();
        public event SliderRelease OnSliderRelease;

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnSliderRelease != null)
            {
                OnSliderRelease();
            }
        }
    }
}
