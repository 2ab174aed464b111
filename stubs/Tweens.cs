// Stand-in for the outside tween classes that ResourceIndicator uses (UITweener, TweenScale,
// TweenColor, EventDelegate): a small working replacement written from those calls. Each frame
// the tween moves its value from `from` to `to` over `duration`, then runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float _factor;
	bool _playing;

	public void PlayForward()
	{
		_playing = true;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		_factor = 0f;
		Sample(0f);
	}

	void Update()
	{
		if (!_playing) return;
		_factor = duration > 0f ? Math.Min(1f, _factor + Time.deltaTime / duration) : 1f;
		Sample(Ease(_factor));
		if (_factor < 1f) return;
		_playing = false;
		if (onFinished == null) return;
		foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
	}

	float Ease(float t)
	{
		switch (method)
		{
			case Method.EaseIn: return t * t;
			case Method.EaseOut: return t * (2f - t);
			case Method.EaseInOut: return t * t * (3f - 2f * t);
			default: return t;
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}

/// <summary>Colours the Text or Image on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float factor)
	{
		Graphic g = GetComponent<Graphic>();
		if (g != null) g.color = Color.Lerp(from, to, factor);
	}
}

public class EventDelegate
{
	readonly Action _callback;

	public EventDelegate(Action callback) { _callback = callback; }

	public void Execute() { _callback(); }
}
