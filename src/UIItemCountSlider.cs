/*
 * Experience bar that follows the player's exp item count and treats a level-up as an overflow.
 * When the count passes the current maximum or the player level changes, Overval reloads the
 * maximum, resets the counter, updates the level label and pulses the indicator. AnimationFinish
 * then replays the leftover amount after the bar has filled to its old maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemCountSlider : UIValueSlider {

	#region Fields

	[SerializeField] Text levelText;
	[SerializeField] Text maxText;
	int level;

	#endregion Fields

	int	overval = -1;
	#region Methods

	void Overval()
	{
		maxValue = Player.maxExp;
		// A negative maxExp makes the current count the maximum, so the bar shows full; otherwise
		// the count restarts from 0.
		if(maxValue < 0)
			maxValue = Player.ItemCount(Item.expID);
		else
			cCount = 0;
		newval = overval;
		if(level != Player.level)
		{
			level = Player.level;
			levelText.text = level.ToString();
			SetWithoutAnimation(newval, maxValue);
		}
		if(level >= Player.maxLev) {
			maxText.gameObject.SetActive(true);
			countText.gameObject.SetActive(false);
		}

		GetComponent<ResourceIndicator>().FinalPulseAnimation(1.0f);
	}

	public override int Value
	{
		get
		{
			return cCount;
		}

		set
		{
			overval = Player.ItemCount(Item.expID);
			if(overval <= cCount && overval <= maxValue)
			{
				if(cCount >= maxValue)
				{
					Overval();
				} else if(level != Player.level)
				{
					// The level changed without an overflow, so the bar fills to its old maximum
					// first; AnimationFinish then moves it on to the new count.
					newval = maxValue;
				}
			} else if(overval > maxValue)
			{
				Overval();
			}
			else
			{
				newval = overval;
			}

			base.Value = newval;
		}
	}

	public void Init()
	{
		newval = Player.ItemCount(Item.expID);
		int maxVal;
		if (Player.maxExp>0) 
		{
			maxVal = Player.maxExp;
		}
		else
		{
			maxVal = maxValue = Player.ItemCount(Item.expID);
		}

		level = Player.level;
		levelText.text = level.ToString();
		SetWithoutAnimation(newval, maxVal);
	}

	protected override void AnimationFinish ()
	{
		if(level != Player.level)
		{
			cCount = maxValue;
			Value = overval;
		}
		
		base.AnimationFinish ();
	}
	
	#endregion Methods
}
