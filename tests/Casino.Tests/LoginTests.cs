// Scene "Login": the sign-in jobs, run as the Player joins the client to the engine and the server stand-ins.
using Com.Selreria.Casino.Common;
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void GuestSignInReachesTheLobby()
	{
		Harness.Start("Login");
		Object.FindObjectOfType<NewLoginManager>().GuestLoginButton();
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		Assert.False(string.IsNullOrEmpty(UserInfo.accessToken));
		Assert.True(MasterAgent.Instance.IS_ApiSocket);
	}
}
