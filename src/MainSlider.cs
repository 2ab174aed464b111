/*
 * Shows a fill fraction by resizing an image's RectTransform, caching the image's full size and
 * anchor stretch on first use. Init retries one frame later through a coroutine while the rect
 * still has zero size, then reapplies the stored fill. SetAnimated eases toward a target each
 * frame through the value setter.
 */
using UnityEngine;

public class MainSlider : MonoBehaviour
{
	#region Fields

	public RectTransform Image;

	[SerializeField, HideInInspector]
	bool isInitialized;

	[SerializeField, HideInInspector]
	float width, height;

	[SerializeField, HideInInspector]
	bool isStretchedX, isStretchedY;

	float fillAmount;

	Coroutine initTimeoutRoutine;
	Coroutine routine;

	#endregion Fields


	#region Methods

	void Init()
	{
		width = Image.rect.width;
		height = Image.rect.height;
		isStretchedX = Image.anchorMin.x != Image.anchorMax.x;
		isStretchedY = Image.anchorMin.y != Image.anchorMax.y;

		if(width > 0 && height > 0)
		{
			isInitialized = true;
			// isInitialized is already true here, so the setter skips Init and cannot recurse.
			value = fillAmount;
		}
		else if(initTimeoutRoutine == null) initTimeoutRoutine = StartCoroutine(InitTimeout());
	}

	void OnDisable()
	{
		Extensions.StopCoroutine(this, ref initTimeoutRoutine);
	}

	#endregion Methods


	#region Coroutines

	System.Collections.IEnumerator InitTimeout()
	{
		yield return null;
		initTimeoutRoutine = null;
		Init();
	}

	#endregion Coroutines




	#region Properties

	public float value
	{
		set
		{
			fillAmount = Mathf.Clamp01(value);
			if(!isInitialized) Init();
			// With stretched X, sizeDelta is relative to the anchors, so a full width of 100 at
			// fill 0.25 gives -75; otherwise it is the absolute 25. Stretched Y keeps the anchored
			// height with 0.
			Image.sizeDelta = new Vector2(isStretchedX ? width * (fillAmount - 1) : width * fillAmount, isStretchedY ? 0 : height);
		}
	}

	public void SetAnimated(float _value, float _time, Easing.EaseFunction _easeFunction = null)
	{
		if(routine != null) StopCoroutine(routine);
		routine = this.StartCoroutineSafe(AnimEnum(_value, _time, _easeFunction ?? Easing.linear));
		// When no coroutine was started, the target is applied at once.
		if(routine == null) value = _value;
	}


	System.Collections.IEnumerator AnimEnum(float _value, float _time, Easing.EaseFunction _easeFunction)
	{
		float t = 0f;
		float step = 1f / _time;
		float startValue = fillAmount;

		while(t < 1f)
		{
			value = _easeFunction(startValue, _value, t);

			t += Time.deltaTime * step;
			yield return null;
		}
		value = _value;
		routine = null;
	}

	#endregion Properties
}
