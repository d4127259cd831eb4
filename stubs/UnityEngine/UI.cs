// Stand-in for the Unity engine (not rebuilt): the UI components (UnityEngine.UI) and UnityEvent.
// Nothing is drawn; the values are kept so a host can read what a screen shows. An event is
// serialized: Instantiate gives each copy an event of its own, without the listeners added in code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		Sprite overridden;
		public float fillAmount = 1f;

		/// <summary>Shows instead of sprite while set; reads back the sprite on show.</summary>
		public Sprite overrideSprite
		{
			get { return overridden != null ? overridden : sprite; }
			set { overridden = value; }
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public struct ColorBlock
	{
		public Color normalColor, pressedColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock block;
				block.normalColor = Color.white;
				block.pressedColor = new Color(0.78f, 0.78f, 0.78f);
				return block;
			}
		}
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		float current;

		public float value
		{
			get { return current; }
			set { current = Mathf.Clamp(value, minValue, maxValue); }
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition;
	}

	public class GraphicRaycaster : Behaviour
	{
	}
}
