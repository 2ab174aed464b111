using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A piece on the field. Two pieces of the same name that meet in one cell give way to the next
/// tier.
/// </summary>
public class CellItem : MonoBehaviour
{
	#region Events

	public static event Action<CellItem, bool> OnGlobalDestroy;

	#endregion Events


	#region Fields

	public int score;
	public int bonusChance;
	public CellItem nextItem;
	[HideInInspector] public bool haveBonus;

	[SerializeField] float moveTime = 0.15f;

	static int _moving;
	bool _isMoving;

	#endregion Fields


	#region Properties

	public static bool anyMoving
	{
		get { return _moving > 0; }
	}

	#endregion Properties


	#region Methods

	/// <summary>
	/// Rolls the bonus; a won bonus shows a copy of the field's bonus marker on the piece.
	/// </summary>
	public void Init()
	{
		haveBonus = UnityEngine.Random.Range(0, 100) < bonusChance;
		if (haveBonus)
		{
			GameObject bonus = Instantiate(TheField.BonusPrefab);
			bonus.transform.SetParent(transform, false);
		}
	}

	/// <summary>
	/// The cell holds this piece from the start of the move; a piece of the same name already
	/// there merges with it on arrival.
	/// </summary>
	public void MoveTo(Cell pCell)
	{
		CellItem other = pCell.myItem;
		pCell.myItem = this;
		transform.SetParent(pCell.item);
		StartCoroutine(Move(pCell, other));
	}

	IEnumerator Move(Cell pCell, CellItem pOther)
	{
		SetMoving(true);
		Vector3 from = transform.localPosition;
		for (float t = 0f; t < 1f; t += Time.deltaTime / moveTime)
		{
			transform.localPosition = Vector3.Lerp(from, Vector3.zero, t);
			yield return null;
		}
		transform.localPosition = Vector3.zero;
		SetMoving(false);

		if (pOther != null && pOther != this && pOther.name == name)
		{
			pOther.Kill(false);
			Kill(false);
			pCell.myItem = null;
			TheField.Spawn(pCell, nextItem);
		}
	}

	void SetMoving(bool pMoving)
	{
		if (_isMoving == pMoving) return;
		_isMoving = pMoving;
		_moving += pMoving ? 1 : -1;
	}

	void OnDestroy()
	{
		SetMoving(false);
	}

	/// <summary>
	/// Tells the field while the piece still sits in its cell, then destroys it.
	/// </summary>
	public void Kill(bool pUpdating)
	{
		if (OnGlobalDestroy != null) OnGlobalDestroy(this, pUpdating);
		Destroy(gameObject);
	}

	#endregion Methods
}
