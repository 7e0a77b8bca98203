// Stands in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the pointer-up hook of
// its event system (UnityEngine.EventSystems). Nothing is drawn; values are kept and events fire.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class InputField : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : MonoBehaviour { }

	public class Slider : MonoBehaviour
	{
		float current;
		float min;
		float max = 1;

		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged { get; } = new SliderEvent();

		public float minValue { get => min; set { min = value; Set(current); } }
		public float maxValue { get => max; set { max = value; Set(current); } }

		/// <summary>Clamped to minValue..maxValue; onValueChanged fires when it changes.</summary>
		public float value { get => current; set => Set(value); }

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, min, max);
			if (clamped == current) return;
			current = clamped;
			onValueChanged.Invoke(current);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => listeners.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	/// <summary>The Player calls it when a slider is released.</summary>
	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
