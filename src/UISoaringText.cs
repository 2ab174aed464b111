/*
 * Floating score popup. Setting score finds the child Text and Outline and shows the value with a
 * plus sign. Each frame the popup then glides toward a fixed local point, fades after half its
 * lifetime and finally destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISoaringText : MonoBehaviour {
	Text text;
	Color col;
	Outline ol;
	float elapsed;
	public float livetime = 1f;
	Vector3 dest = new Vector3 (0, 1, -1);


	public int score {
		get
		{
			return 0;
		}
		set
		{
			text	= GetComponentInChildren<Text> ();
			ol		= GetComponentInChildren<Outline> ();

			text.text	= "+" + value;
			col			= text.color;
			col.a		= 1f;
		}
	}
	Color color {
		set {
			text.color = value;
			ol.effectColor = value;
		}
	}

	void Update ()
	{
		elapsed += Time.deltaTime;

		if (elapsed < livetime) {
			transform.localPosition	= Vector3.SlerpUnclamped (transform.localPosition, dest, elapsed);
			if (elapsed > livetime / 2) {
				// Alpha follows elapsed seconds directly: at 0.75 s it is 0.25.
				col.a = 1 - elapsed;
			}
			color = col;
		} else {
			Destroy (gameObject);
		}
	}
}
