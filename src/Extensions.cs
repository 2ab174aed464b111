using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class Extensions
{
	/// <summary>
	/// Starts the routine only while the object is active; returns null otherwise.
	/// </summary>
	public static Coroutine StartCoroutineSafe(this MonoBehaviour pBehaviour, IEnumerator pRoutine)
	{
		if (!pBehaviour.gameObject.activeInHierarchy)
			return null;
		return pBehaviour.StartCoroutine(pRoutine);
	}

	public static void StopCoroutine(MonoBehaviour pBehaviour, ref Coroutine pRoutine)
	{
		if (pRoutine != null)
			pBehaviour.StopCoroutine(pRoutine);
		pRoutine = null;
	}

	/// <summary>
	/// The item at pIndex, or the default when the index is out of range.
	/// </summary>
	public static T Get<T>(this List<T> pList, int pIndex)
	{
		if (pIndex < 0 || pIndex >= pList.Count)
			return default(T);
		return pList[pIndex];
	}

	public static void Execute(this Action pAction)
	{
		if (pAction != null) pAction();
	}
}
