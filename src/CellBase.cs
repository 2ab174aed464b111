using UnityEngine;

public class CellBase : MonoBehaviour
{
	public int X;
	public int Y;
	public bool isEnabled = true;

	/// <summary>
	/// The name of the piece that claimed this cell during a move; "-" once two have.
	/// </summary>
	[HideInInspector] public string willAssign;

	public virtual bool busy
	{
		get { return false; }
	}
}
