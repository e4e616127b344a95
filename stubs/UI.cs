// Stand-in for UnityEngine.UI (Graphic, Image, RawImage, Text, Mask, Selectable, Navigation, Button,
// Slider), UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems (EventSystem).
// Nothing is drawn; a click is onClick.Invoke().
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic { }

	public class Text : Graphic
	{
		public string text { get; set; }
	}

	public class Mask : MonoBehaviour { }

	public struct Navigation
	{
		/// <summary>
		/// Only Explicit is named, so a fresh Navigation has mode 0, which Unity names None;
		/// Unity's Selectable starts with Automatic navigation instead.
		/// </summary>
		public enum Mode { Explicit = 4 }

		public Mode mode { get; set; }

		public Selectable selectOnUp { get; set; }

		public Selectable selectOnDown { get; set; }

		public Selectable selectOnLeft { get; set; }

		public Selectable selectOnRight { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public Navigation navigation { get; set; }

		public Image image { get; set; }

		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	/// <summary>Setting value clamps it to min..max and calls onValueChanged when it changes.</summary>
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float m_Value;

		public float minValue { get; set; }

		public float maxValue { get; set; } = 1;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get => m_Value;
			set
			{
				var clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped == m_Value) return;
				m_Value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		UnityAction m_Calls;

		public void AddListener(UnityAction call) => m_Calls += call;

		public void Invoke() => m_Calls?.Invoke();
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> m_Calls;

		public void AddListener(UnityAction<T0> call) => m_Calls += call;

		public void Invoke(T0 arg0) => m_Calls?.Invoke(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>The last one added is current (Unity: the enabled one).</summary>
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		public GameObject currentSelectedGameObject { get; private set; }

		/// <summary>
		/// Only the field changes; Unity's method also sends deselect and select events to the old
		/// and new objects.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

		void Awake() => current = this;
	}
}
