/*
 * Serializable pairing of an indicator with an item ID, editable in the Inspector.
 */
using System;

[Serializable]
public class ResourceIndicatorUE
{
	public ResourceIndicator indicator;
	public int pItemID;
}
