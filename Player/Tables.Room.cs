// Scene "Room" (the three-seat rummy game) and its prefabs.
using UnityEngine;

public static partial class Tables
{
	static void RegisterRoom()
	{
	}
}
