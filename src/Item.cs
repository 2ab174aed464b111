/*
 * Serializable inventory entry; the static IDs are indexes into Player's items array.
 */
using System;
using UnityEngine;

[Serializable]
public class Item
{
    public string name;
    public Sprite sprite;
    public int count;
	
	public static int expID = 1;
	public static int levID = 2;
	public static int coinID = 3;
	public static int rubyID = 4;
}
