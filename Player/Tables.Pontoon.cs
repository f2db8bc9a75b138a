// Scene "Pontoon" (the blackjack-style game) and its prefabs.
using UnityEngine;

public static partial class Tables
{
	static void RegisterPontoon()
	{
	}
}
