// The lobby scenes ("NewLobby", the older "Lobby") and the lobby's prefabs.
using UnityEngine;

public static partial class Tables
{
	static void RegisterLobby()
	{
		Engine.Scenes["NewLobby"] = NewLobby;
	}

	static void NewLobby()
	{
		Master();
		Engine.Placeholder("Canvas", typeof(Canvas));
		Engine.Placeholder("NewLobbyManager", typeof(NewLobbyManager));
	}
}
