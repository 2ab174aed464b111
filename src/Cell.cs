using UnityEngine;

/// <summary>
/// A place on the field. Its piece sits in the child item, and a touch highlights it.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Cell : CellBase
{
	#region Fields

	[HideInInspector] public CellItem myItem;
	public Transform item;

	[SerializeField] SpriteRenderer back;
	[SerializeField] Color touchColor = new Color(1f, 1f, 0.6f);

	#endregion Fields


	#region Methods

	public override bool busy
	{
		get { return myItem != null; }
	}

	public void Touch()
	{
		back.color = touchColor;
	}

	public void UnTouch()
	{
		back.color = Color.white;
	}

	public void Show()
	{
		myItem.gameObject.SetActive(true);
	}

	#endregion Methods
}
