/*
 * Joins the matchmaking queue by creating a UDP client for the configured endpoint, subscribing to
 * its receive event and sending a three-byte payload through SendUDPRel.
 */
using UnityEngine;

public class MainmenuMatchmaking : MonoBehaviour
{
	[SerializeField]
	private string matchmakingIP;

	[SerializeField]
	private int matchmakingPort;

	private bool connected;

	private UDPServer.UDPClient.Server server;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void EnterMatchmakingQueueSolo()
	{
		// Each call creates a new client and subscribes again.
		server = new UDPServer.UDPClient.Server(matchmakingIP, matchmakingPort);
		server.ReceiveUdpData += Server_ReceiveUdpData;
		server.SendUDPRel(new byte[3]);
	}

	public void CreateLobby()
	{
	}

	private void Server_ReceiveUdpData(byte[] datas)
	{
	}
}
