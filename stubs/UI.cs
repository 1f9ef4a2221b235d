// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): widgets holding their values; events call their listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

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
		public Material material;
		public bool raycastTarget = true;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public FontStyle fontStyle;
		public bool supportRichText = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple = 0,
			Sliced = 1,
			Tiled = 2,
			Filled = 3
		}

		public enum FillMethod
		{
			Horizontal = 0,
			Vertical = 1,
			Radial90 = 2,
			Radial180 = 3,
			Radial360 = 4
		}

		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool preserveAspect;
		float fill = 1f;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		public bool IsInteractable()
		{
			return interactable && enabled;
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		public ToggleGroup group;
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

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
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

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, current); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public Transform content;
		public bool horizontal = true;
		public bool vertical = true;
		public Vector2 velocity;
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

		public float horizontalNormalizedPosition
		{
			get { return position.x; }
			set { normalizedPosition = new Vector2(value, position.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return position.y; }
			set { normalizedPosition = new Vector2(position.x, value); }
		}
	}
}
