/*
 * Animates a count toward a new value and shows it on a MainSlider and a text label. Setting Value
 * stops any running animation and starts one that waits a frame plus an optional timeout. It then
 * lerps from the current count in fixed 0.015 s steps over a duration chosen by the size of the
 * change. SetValue turns the count into a fill fraction when a maximum exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIValueSlider : MonoBehaviour
{
	#region Fields

	[SerializeField] protected Text countText;
	[SerializeField] protected MainSlider slider;
	
	[SerializeField] float timeout;
	[SerializeField] float durationAddMultiplier;
	
	const float UPDATE_DELTA_TIME = 0.015f;
	
	#endregion Fields
	
	protected int newval;
	
	protected   int cCount;
	protected int maxValue;
	public bool showAsPercentage;

	#region Methods

	protected virtual void AnimationFinish()
	{
		StopAllCoroutines();
	}

	public virtual int Value
	{
		set
		{
			newval = value;
			StopAllCoroutines();
			this.StartCoroutineSafe(UpdateAnimation());
		}

		get
		{
			return cCount;
		}
	}

	public void SetWithoutAnimation(int newCount, int maxValue)
	{
		this.maxValue = maxValue;
		cCount = newCount;
		SetValue(newCount);
	}

	float AnimationDurationByCount(int countToUpdate){
		if(countToUpdate < 1000)
			return 0.15f;
		if(countToUpdate < 10000)
			return 0.25f;
		return 0.5f;
	}

	IEnumerator UpdateAnimation()
	{
		float progress = 0f;
		
		float startValue = cCount;
		float endValue = newval;
		
		// Example: a change of 500 takes 0.15 s; with a multiplier of 1 this becomes 0.3 s, about
		// 20 steps.
		float duration = AnimationDurationByCount(Mathf.Abs(cCount-newval))*(1.0f+durationAddMultiplier);
		
		yield return new WaitForEndOfFrame();
		
		if(timeout > 0)
			yield return new WaitForSeconds(timeout);
			
		while (progress <= 1)
		{
			progress += UPDATE_DELTA_TIME/duration;
			
			cCount = (int)Mathf.Lerp(startValue, endValue, progress);
			
			// Negative intermediate counts are shown as 0.
			cCount = cCount < 0 ? 0 : cCount;
			
			SetValue(cCount);
			
			yield return new WaitForSeconds(UPDATE_DELTA_TIME);
		}
		
		SetValue(newval);
		
		AnimationFinish();
	}

	protected virtual void SetValue(int _value)
	{
		if(maxValue > 0)
		{
			float percent = Mathf.Clamp01((float)_value / maxValue);
			
			slider.value = percent;
			
			// The "##0" format rounds, so a fraction of 0.456 shows as "46%".
			if(showAsPercentage)
				countText.text = (percent*100f).ToString("##0") + "%";
			else
				countText.text = _value + "/" + maxValue;
		}
		else
		{
			// With no maximum, the bar shows full with a bare number.
			slider.value = 1.0f;
			countText.text = _value.ToString();
		}
	}

	#endregion Methods
}
