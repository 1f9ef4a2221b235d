// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): widgets holding their values; events call their listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEventBase
	{
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public bool fillClockwise = true;
		float fill = 1f;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on = true;

		// Setting it to a new value calls onValueChanged, as in Unity.
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value)
				{
					return;
				}
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		float current;

		// Clamped to minValue..maxValue; a new value calls onValueChanged, as in Unity.
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers)
				{
					v = Mathf.Round(v);
				}
				if (current == v)
				{
					return;
				}
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 position = new Vector2(0, 1);

		public Vector2 normalizedPosition
		{
			get { return position; }
			set
			{
				if (position == value)
				{
					return;
				}
				position = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
