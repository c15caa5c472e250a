using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

// PvP as the game joins it: the Ready screen's start button in PvP mode sends the party through PVPClient to the PvP
// server stand-in, whose opponent search result reaches ClickStartGame, which starts the match (pvpstart,
// sceneBase_pvp).
[Collection("Engine")]
public class PvpTests
{
	[Fact]
	public void Explore()
	{
		using (GameRun game = new GameRun())
		{
			game.ToLobby("Ann");
			LobbySceneBase.instance.SwitchScene(LobbyScene.Games);
			game.Until(() => GameRun.Shown("GamesMain"));
			GameRun.Find("GamesMain").SendMessage("ClickPVP");
			game.Until(() => GamesMain.GetMode() == GAME_MODE.PVP);
			LobbySceneBase.instance.SwitchScene(LobbyScene.Ready);
			game.Until(() => GameRun.Shown("startButton"));
			ClickStartGame start = GameRun.Find("startButton").GetComponent<ClickStartGame>();
			game.Until(() => start.pvpClient.GetConnectionStatus() == PVPClient.State.Login);
			GameRun.Click("startButton");
			game.Until(() => game.scene == "sceneBase_pvp");
			Console.WriteLine("loaded pvp");
			game.Until(() => false);
		}
	}
}
