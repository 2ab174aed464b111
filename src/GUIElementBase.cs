/*
 * Exposes opened and closed notifications as public events whose backing delegates stay protected,
 * so subclasses can invoke them directly.
 */
using UnityEngine;
using System;

public abstract class GUIElementBase : MonoBehaviour
{
	protected Action onThisOpened;
	public event Action OnThisOpened
	{
		add
		{
			onThisOpened += value;
		}
		remove
		{
			onThisOpened -= value;
		}
	}
	
	protected Action onThisClosed;
	public event Action OnThisClosed 
	{
		add
		{
			onThisClosed += value;
		}
		remove
		{
			onThisClosed -= value;
		}
	}
}
