/*
 * Drives a resource counter's icon pulses and the stepwise approach of its displayed number.
 * SetTargetValue records the target and adds to a pending step count. Each ValueTweenProgress call
 * moves the shown value by an equal share of the remaining gap, and the call that uses up the last
 * step lands exactly on the target. Scale and color tweeners animate the pulses, and
 * FinalPulseAnimation returns the icon to white when its color tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceIndicator : MonoBehaviour
{
	#region Fields

	[SerializeField] TweenScale iconScaleTweener;
	[SerializeField] TweenColor iconColorTweener;

	[SerializeField] protected Text label;
	[SerializeField] protected UIValueSlider expSlider;

	[SerializeField] Image icon;


	int value;
	int targetValue;
	int stepsCount;

	#endregion Fields


	#region Properties

	public Transform target {get{ return icon.transform;}}

	#endregion Properties


	#region Methods

	public void IconEnable(bool enable)
	{
		icon.enabled = enable;
	}

	void Awake()
	{
		iconScaleTweener.method = UITweener.Method.EaseInOut;
		iconScaleTweener.to = Vector3.one;
		// The icon starts 10% larger and settles to normal size.
		iconScaleTweener.from = Vector3.one * 1.1f;

		iconColorTweener.method = UITweener.Method.EaseInOut;
	}

	void OnEnable()
	{
		iconScaleTweener.PlayForward();
		iconScaleTweener.ResetToBeginning();
		iconScaleTweener.PlayForward();

		stepsCount = 0;
	}

	public virtual void AnimationStart(){}
	public virtual void AnimationEnd(){}

	protected virtual void SetValue(int value)
	{
		this.value = value;
		if(label != null) label.text = value.ToString();
	}

	public virtual void SetTargetValue(int targetValue, int stepsCount)
	{
		this.targetValue = targetValue;
		// Steps add up across calls until they are consumed; OnEnable resets them to zero.
		this.stepsCount += stepsCount;

		if(expSlider != null) expSlider.Value = targetValue;
	}

	public virtual void ValueTweenProgress()
	{
		float delta = Mathf.Abs(targetValue - value);
		// Example: value 10, target 40 and 3 steps give 20, then 30, then the last call sets 40
		// directly.
		float step = delta / stepsCount;
		
		int newValue = (int)(targetValue > value ? value + step : value - step);
		
		stepsCount--;
		
		if(stepsCount <= 0)
		{
			newValue = targetValue;
			stepsCount = 0;
		}
		
		SetValue(newValue);
	}

	public virtual void Pulse()
	{
		iconScaleTweener.duration = 0.1f;
		iconScaleTweener.ResetToBeginning();
		iconScaleTweener.PlayForward();
		
		iconColorTweener.from = Color.black;
		iconColorTweener.to = Color.white;
		iconColorTweener.duration = 0.1f;
		iconColorTweener.ResetToBeginning();
		iconColorTweener.PlayForward();
	}

	public virtual void ColorTweenerOnFinished()
	{
		// Clearing the list makes this run once, so later Pulse color tweens do not reset the icon
		// color.
		iconColorTweener.onFinished = null;
		icon.color = Color.white;
	}

	public void FinalPulse(float duration)
	{
		FinalPulseAnimation(duration);
	}

	public void FinalPulseAnimation(float duration)
	{
		iconScaleTweener.duration = duration;
		iconScaleTweener.ResetToBeginning();
		iconScaleTweener.PlayForward();

		iconColorTweener.duration = duration;
		iconColorTweener.onFinished = new System.Collections.Generic.List<EventDelegate>(){new EventDelegate(()=>{ColorTweenerOnFinished();})};
		iconColorTweener.from = icon.color;
		iconColorTweener.to = Color.white;
		iconColorTweener.ResetToBeginning();
		iconColorTweener.PlayForward();
	}

	public virtual void FinalPulse()
	{
		FinalPulse(0.2f);
	}

	#endregion Methods
}
