// Stand-in for Unity's UI package, UnityEngine.UI (not Unity): Graphic, Text, Image, Outline and
// Button with its onClick event. Nothing is drawn; the host reads what they hold.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		[SerializeField] Color _color = Color.white;

		public Color color { get { return _color; } set { _color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string _text = "";

		public string text { get { return _text; } set { _text = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite _sprite;

		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
	}

	public class Outline : Behaviour
	{
		public Color effectColor = Color.black;
	}

	public class Button : Behaviour
	{
		/// <summary>Listeners added at run time; a copy of the button starts with none.</summary>
		public class ButtonClickedEvent
		{
			readonly List<Action> _listeners = new List<Action>();

			public void AddListener(Action call) { _listeners.Add(call); }
			public void RemoveAllListeners() { _listeners.Clear(); }

			public void Invoke()
			{
				foreach (Action call in _listeners.ToArray()) call();
			}
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}
}
