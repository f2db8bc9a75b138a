// Test helpers: start the client as the Player does (engine stand-in, scene table, server stand-in on loopback)
// and run its frames until something shows.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static int count;

	/// <summary>A fresh client on a new device (a new guest) in the given scene.</summary>
	public static void Start(string scene)
	{
		if (MasterAgent.Instance != null) { MasterAgent.Instance.GameSocketClose(); MasterAgent.Instance.ApiSocketClose(); }
		Engine.Reset();
		Com.Selreria.Casino.Common.UserInfo.ClearInfo();
		Com.Selreria.Casino.Common.GameInfo.Clear();
		Com.Selreria.Casino.Common.PGameInfo.Clear();
		Debug.Quiet = true;
		Program.Setup();
		PlayerPrefs.FilePath = null;
		SystemInfo.deviceUniqueIdentifier = "test-" + Environment.ProcessId + "-" + (++count) + "-" + DateTime.Now.Ticks;
		SceneManager.LoadScene(scene);
	}

	/// <summary>Runs frames (real time passes too, for the server) until the condition holds; fails after the timeout.</summary>
	public static void Until(Func<bool> done, float seconds = 20, string what = "condition")
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (!done())
		{
			Assert.True(DateTime.Now < end, "timed out waiting for " + what);
			Engine.Step(1f / 30f);
			Thread.Sleep(5);
		}
	}

	/// <summary>Runs the frames for a while.</summary>
	public static void Wait(float seconds) => Engine.RunFor(seconds);

	public static string Scene => SceneManager.GetActiveScene().name;
}
