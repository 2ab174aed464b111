using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes copies of an element template under itself.
/// </summary>
public class GroupLayoutPool : MonoBehaviour
{
	#region Fields

	[SerializeField] GameObject element;

	List<GameObject> _elements = new List<GameObject>();

	#endregion Fields


	#region Methods

	public GameObject InstantiateElement(bool pActive)
	{
		GameObject go = Instantiate(element);
		go.transform.SetParent(transform, false);
		go.SetActive(pActive);
		_elements.Add(go);
		return go;
	}

	/// <summary>
	/// Destroys the copies made so far; the template stays.
	/// </summary>
	public void Clear()
	{
		foreach (GameObject go in _elements)
			Destroy(go);
		_elements.Clear();
	}

	#endregion Methods
}
