// Stand-in of Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): nothing is drawn;
// the components keep their values, and events call their listeners. Not the real engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; internal set; }

		void OnEnable() => current = this;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		/// <summary>
		/// Looks up an Image on the same object. Unity's Selectable.image is the target graphic
		/// cast to Image, which may sit on another object.
		/// </summary>
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	/// <summary>The value stays within its limits, also when they are set after it; a change calls onValueChanged.</summary>
	public class Slider : Selectable
	{
		float current, min, max = 1;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float minValue { get => min; set { min = value; this.value = current; } }
		public float maxValue { get => max; set { max = value; this.value = current; } }

		public float value
		{
			get => current;
			set
			{
				float clamped = Math.Clamp(value, min, Math.Max(min, max));
				if (clamped == current) return;
				current = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}

	public class Toggle : Selectable
	{
		bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
	}

	public class ScrollRect : MonoBehaviour
	{
		public float horizontalNormalizedPosition;
	}
}
