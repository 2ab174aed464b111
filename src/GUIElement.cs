using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps every element of type T under the GUI root, and the list of those opened.
/// </summary>
public class GUIElement<T> : GUIElementBase where T : GUIElement<T>
{
	#region Fields

	static List<T> _elements = new List<T>();
	static List<T> _opened = new List<T>();

	#endregion Fields


	#region Properties

	public static List<T> Opened { get { return _opened; } }

	#endregion Properties


	#region Methods

	/// <summary>
	/// Registers every T under pRoot, inactive ones included. A new root starts a new scene, so
	/// the old registrations and opened list are dropped.
	/// </summary>
	public static void InitElements(Component pRoot)
	{
		_elements = new List<T>(pRoot.GetComponentsInChildren<T>(true));
		_opened = new List<T>();
	}

	public static TW GetElement<TW>() where TW : T
	{
		return (TW)GetElement(typeof(TW));
	}

	public static T GetElement(Type pType)
	{
		return _elements.Find((e) => pType.IsInstanceOfType(e));
	}

	protected void AddOpened()
	{
		_opened.Add((T)this);
	}

	protected void AddClosed()
	{
		_opened.Remove((T)this);
	}

	protected void CallOpened()
	{
		if (onThisOpened != null) onThisOpened();
	}

	protected void CallClosed()
	{
		if (onThisClosed != null) onThisClosed();
	}

	#endregion Methods
}
