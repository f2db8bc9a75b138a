// The scene and prefab tables: what Unity's scenes and prefabs would hold, in their plainest form. Each scene's
// root objects carry the components its code finds, with the values the editor would have set where the code reads them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	public static void Register()
	{
		Engine.Scenes["Login"] = Login;
		RegisterLobby();
		RegisterRoom();
		RegisterPontoon();
		RegisterOldLobby();
	}

	/// <summary>The agent that every scene uses; kept across scenes, so a scene only makes it when it is missing.</summary>
	static void Master()
	{
		if (MasterAgent.Instance == null) Engine.Placeholder("MasterAgent", typeof(AudioSource), typeof(MasterAgent));
	}

	static void Login()
	{
		Master();
		Engine.Placeholder("Canvas", typeof(Canvas));
		var login = Engine.Placeholder("NewLoginManager", typeof(NewLoginManager)).GetComponent<NewLoginManager>();
		login.LoadingSlider.maxValue = 100;
	}
}
