// The start: plays the engine's part for the game's boot scene (built by BootScene) and runs the player loop.
using System;
using UnityEngine;

/// <summary>
/// Builds the boot scene, steps frames until the title screen shows, clicks it, waits for the lobby
/// and prints its state, takes the daily reward when offered, then quits and reports the host's
/// errors. The static shown field keeps the last screen seen across RunUntil calls.
/// </summary>
public static class Program
{
	static UIController.EUIScene? shown;

	public static void Main()
	{
		Host.Reset();
		// Set before Build, so the scene's scripts read and store player data in this file beside
		// the program.
		PlayerPrefs.FilePath = AppContext.BaseDirectory + "player.prefs";
		UIController ui = BootScene.Build();

		RunUntil(UIController.EUIScene.Title);
		Host.Seconds(1f);
		Console.WriteLine("> click the title");
		Host.Click(ui.m_uiControllers[(int)UIController.EUIScene.Title]);
		RunUntil(UIController.EUIScene.Lobby);
		Host.Seconds(1f);

		UILobbyController lobby = ui.m_uiControllers[(int)UIController.EUIScene.Lobby].GetComponent<UILobbyController>();
		PrintLobby(lobby);
		if (lobby.m_dailyPanel.activeInHierarchy)
		{
			Console.WriteLine("> take the daily reward");
			lobby.SendMessage("getDailyReward");
			Host.Frames(2);
			PrintLobby(lobby);
		}
		Host.Quit();
		Console.WriteLine(Host.Errors.Count == 0 ? "no errors" : Host.Errors.Count + " errors:\n" + string.Join("\n", Host.Errors));
	}

	// Frames until the screen is up (at most 10 s), printing each screen change.
	static void RunUntil(UIController.EUIScene screen)
	{
		// 500 frames make the 10 s limit; if shown already equals screen, no frame runs.
		for (int i = 0; i < 500 && shown != screen; i++)
		{
			Host.Frame();
			if (shown != UIController.CurScene())
			{
				shown = UIController.CurScene();
				Console.WriteLine("screen: " + shown);
			}
		}
	}

	static void PrintLobby(UILobbyController lobby)
	{
		DataManager data = DataManager.Instance;
		// These paths are the ones BootScene's Shop builds under the right panel.
		Transform showCoin = lobby.m_rightPanel.transform.FindChild("Panel Show Coin");
		Console.WriteLine("lobby: coins " + showCoin.FindChild("Coin/Count").GetComponent<UILabel>().text
			+ ", wool " + showCoin.FindChild("Wool/Count").GetComponent<UILabel>().text
			+ ", " + lobby.m_characterLevel.transform.FindChild("Count").GetComponent<UILabel>().text
			+ ", slingshots " + data.m_numSlingshot.Value
			+ ", daily reward day " + data.launchedDays
			+ (lobby.m_dailyPanel.activeInHierarchy ? " (offered)" : " (taken today)"));
	}
}
