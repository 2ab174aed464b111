/*
 * Flies an item's sprite from where it was dropped to that item's on-screen indicator, then
 * refreshes the indicator and destroys itself. Show must run first, because it sets the sprite,
 * start and target that Update moves between.
 */
using UnityEngine;

/// <summary>
/// Flies from where it was dropped to the matching resource indicator, then refreshes that indicator.
/// </summary>
public class DropItem : MonoBehaviour
{
    private Vector3 _target;
    private Vector3 _start;
    private Item itm;
    private int _itemID;
	private float delta;
	private float speed;

    public void Show(int pItemID)
    {
		itm = Player.ItemGet(pItemID);
		_itemID = pItemID;
        GetComponent<SpriteRenderer>().sprite = itm.sprite;

		ResourceIndicator itemButton = GUIManager.GetIndicator(pItemID);
       	_target = Camera.main.ScreenToWorldPoint( itemButton.target.position);
		_start = transform.position;
    }

    void Update()
    {
		// Speed grows by deltaTime/100 each frame until it reaches 0.01, and delta adds it up as
		// the Lerp fraction. Vector3.Lerp clamps delta at 1, so the object lands on the target and
		// the else branch runs.
		if (speed < 0.01f) speed += Time.deltaTime / 100f;
		
		delta += speed;
        if ((_target - transform.position).magnitude > 0.01f)
        {
            transform.position = Vector3.Lerp(_start, _target, delta);
        }
        else
        {
			GUIManager.UpdateResource(_itemID);
			Destroy(gameObject);
        }
    }
}
