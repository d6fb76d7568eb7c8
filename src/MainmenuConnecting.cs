/*
 * Starts a game connection from the main menu, from either the input fields or the "connect"
 * console command. The connection data is stored in the static ConnectInfo property, which
 * outlives the scene change. The "Loading" scene is then loaded with "Game" as the scene it should
 * load next. The selected skin and horn are read from FileManager under "selected-skin" and
 * "selected-horn".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MainmenuConnecting : MonoBehaviour, ICommandListener
{
	[SerializeField]
	private TMP_InputField inputIP;

	[SerializeField]
	private TMP_InputField inputPlayername;

	[SerializeField]
	private TMP_InputField inputPort;

	public static ConnectInfo ConnectInfo { get; set; }

	private void Start()
	{
		inputIP.text = "192.168.1.21";
		inputPort.text = "35000";
		inputPlayername.text = "Test Player";
		// Registering makes the console send "connect" lines to CommandExecute below.
		ElvizoConsole.RegisterCommand(this, "connect", "Connect directly to a specific ip and port");
	}

	private void Update()
	{
	}

	public void ConnectMenuSceneClick()
	{
		LoadingScene.SceneToLoad = "Menu";
		SceneManager.LoadScene("Loading");
	}

	public void ConnectClick()
	{
		ConnectInfo = new ConnectInfo();
		ConnectInfo.ip = inputIP.text;
		// Convert.ToInt32 throws on a non-numeric port, which ends the click before any scene is
		// loaded.
		ConnectInfo.port = Convert.ToInt32(inputPort.text);
		ConnectInfo.playername = inputPlayername.text;
		ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
		ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);
		LoadingScene.SceneToLoad = "Game";
		SceneManager.LoadScene("Loading");
	}

	public void ConnectClickSplitscreen(int amountOfPlayers)
	{
		// The player count must be set before the scene load so the game scene can read it.
		SplitscreenManager.AmountOfSplitscreenPlayers = amountOfPlayers;
		ConnectInfo = new ConnectInfo();
		ConnectInfo.ip = inputIP.text;
		ConnectInfo.port = Convert.ToInt32(inputPort.text);
		ConnectInfo.playername = inputPlayername.text;
		ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
		ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);
		LoadingScene.SceneToLoad = "Game";
		SceneManager.LoadScene("Loading");
	}

	public void CommandExecute(string command, string[] args)
	{
		if (command == "connect")
		{
			// Anything other than exactly an IP and a port only prints the usage message.
			if (args.Length == 2)
			{
				string ip = args[0];
				int port = -1;
				try
				{
					port = Convert.ToInt32(args[1]);
				}
				catch (Exception)
				{
					ElvizoConsole.Write("Wrong usage of 'connect [ip] [port]'");
				}
				ConnectInfo = new ConnectInfo();
				ConnectInfo.ip = ip;
				ConnectInfo.port = port;
				try
				{
					// Name lookup failures fall back to a fixed name, so a missing Steam session
					// does not stop the connection.
					ConnectInfo.playername = SteamSelfInfo.SelfName;
				}
				catch (Exception)
				{
					ConnectInfo.playername = "DirectConnect";
				}
				try
				{
					ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
					ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);
				}
				catch (Exception)
				{
					ElvizoConsole.Write("Error reading skin/horn from file");
				}
				LoadingScene.SceneToLoad = "Game";
				SceneManager.LoadScene("Loading");
			}
			else
			{
				ElvizoConsole.Write("Wrong usage of 'connect [ip] [port]'");
			}
		}
	}
}
