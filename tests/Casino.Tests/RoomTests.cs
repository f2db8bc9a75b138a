// Scene "Room" (the three-seat rummy game): its jobs run as the Player joins them, and the rules they rest on.
using System.Linq;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RoomTests
{
	readonly ITestOutputHelper output;
	public RoomTests(ITestOutputHelper output) { this.output = output; }

	/// <summary>A new guest in the lobby joins an empty table of the tab as the lobby row does (room/table/list, then JoinGameRoom).</summary>
	static void Join(string tab)
	{
		Harness.Start("Login");
		Object.FindObjectOfType<NewLoginManager>().GuestLoginButton();
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		RES_RoomList list = null;
		MasterAgent.Instance.HttpSend<RES_RoomList>("room/table/list", false, new REQ_RoomList { tabId = tab }, r => list = r);
		Harness.Until(() => list != null, 10, "the table list");
		var row = list.tableList.First(t => t.playerCount == 0);
		MasterAgent.Instance.JoinGameRoom(row.gameServerUrl, row.tableId, GAME_TYPE.TONGITS);
		Harness.Until(() => Harness.Scene == "Room" && GameInfo.isJoin, 25, "the join");
	}

	static GameAgent Agent => GameAgent.Instance;
	static Player Me => Agent.GetPlayer();

	[Fact]
	public void Explore()
	{
		Join("t1");
		Harness.Wait(1);
		output.WriteLine(Program.Run("show RoomManager"));
		output.WriteLine(Program.Run("call RoomManager SitButtonClick 1"));
		Harness.Wait(5);
		output.WriteLine(Program.Run("show RoomManager"));
		Harness.Until(() => Agent.BetButton.gameObject.activeSelf, 20, "bet");
		output.WriteLine(Program.Run("call RoomManager BetButtonClick"));
		Harness.Until(() => Agent.DealerPanel.activeSelf, 20, "dealer");
		output.WriteLine(Program.Run("call RoomManager DealerCardClick LEFT"));
		Harness.Until(() => Me.handCards.cards.Count >= 12 && !GameInfo.isShuffle, 30, "deal");
		Harness.Wait(1);
		output.WriteLine(Program.Run("show RoomManager"));
	}
}
