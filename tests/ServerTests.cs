using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CubeRacer2Server;
using MatchmakingServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The in-process server loop, Rel delivery over loopback, and the matchmaking stand-in.
    /// ServerProgram keeps its server in static fields, so tests that start one share a collection
    /// and do not run at the same time.
    /// </summary>
    [Collection("ServerProgram")]
    public class ServerTests
    {
        /// <summary>
        /// Waits up to two seconds for a received payload that matches.
        /// </summary>
        private static byte[] waitFor(List<byte[]> received, Func<byte[], bool> match)
        {
            for (int i = 0; i < 200; i++)
            {
                lock (received)
                {
                    byte[] found = received.FirstOrDefault(match);
                    if (found != null)
                    {
                        return found;
                    }
                }
                Thread.Sleep(10);
            }
            return null;
        }

        private class TeeWriter : StringWriter
        {
            private readonly TextWriter original;

            public TeeWriter(TextWriter original)
            {
                this.original = original;
            }

            public override void Write(char value)
            {
                original.Write(value);
                lock (this)
                {
                    base.Write(value);
                }
            }

            public override string ToString()
            {
                lock (this)
                {
                    return base.ToString();
                }
            }
        }

        [Fact]
        public void ServerProgramConnectsPlayerAndBroadcastsState()
        {
            TextWriter console = Console.Out;
            TeeWriter log = new TeeWriter(console);
            Console.SetOut(log);
            GameObject serverObject = new GameObject("ServerProgram");
            try
            {
                ServerProgram program = serverObject.AddComponent<ServerProgram>();
                ServerOutImit imit = new ServerOutImit();
                List<byte[]> received = new List<byte[]>();
                imit.ReceiveUdpData += data => { lock (received) received.Add(data); };
                program.RegisterServerOutImit(imit);

                // Connect: 0,0, then the additional bytes' length (4 bytes, big-endian) and the bytes.
                program.DataIn(new byte[] { 0, 0, 0, 0, 0, 2, 7, 8 });

                Assert.NotNull(waitFor(received, d => d.SequenceEqual(new byte[] { 128, 0, 0 })));
                Assert.Contains("Player connected. ID: [0]", log.ToString());

                // The state (128,2,state) goes to every client every 100 ms.
                Thread.Sleep(1000);
                int states;
                lock (received)
                {
                    states = received.Count(d => d.Length == 3 && d[0] == 128 && d[1] == 2);
                }
                Assert.InRange(states, 7, 13);
            }
            finally
            {
                Console.SetOut(console);
                UnityEngine.Object.Destroy(serverObject);
                StandInHost.RunFrame(0.02f);
            }
        }

        [Fact]
        public void RelPacketArrivesThroughDroppedDatagrams()
        {
            Server server = new Server(0);
            List<byte[]> serverReceived = new List<byte[]>();
            server.ReceiveUdpData += (ip, port, data) =>
            {
                lock (serverReceived) serverReceived.Add(data);
                server.SendUDPRel(ip, port, new byte[] { 128, 9, data[2] });
            };

            // A relay between client and server that loses the first datagram each way.
            UdpClient relay = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int relayPort = ((IPEndPoint)relay.Client.LocalEndPoint).Port;
            IPEndPoint serverEndPoint = new IPEndPoint(IPAddress.Loopback, server.Port);
            Thread relayThread = new Thread(() =>
            {
                IPEndPoint client = null;
                bool droppedToServer = false;
                bool droppedToClient = false;
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] data;
                    try
                    {
                        data = relay.Receive(ref from);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    if (from.Port != server.Port)
                    {
                        client = from;
                        if (droppedToServer) relay.Send(data, data.Length, serverEndPoint);
                        droppedToServer = true;
                    }
                    else
                    {
                        if (droppedToClient) relay.Send(data, data.Length, client);
                        droppedToClient = true;
                    }
                }
            });
            relayThread.IsBackground = true;
            relayThread.Start();

            UDPServer.UDPClient.Server clientServer = new UDPServer.UDPClient.Server("127.0.0.1", relayPort);
            List<byte[]> clientReceived = new List<byte[]>();
            clientServer.ReceiveUdpData += data => { lock (clientReceived) clientReceived.Add(data); };
            try
            {
                clientServer.SendUDPRel(new byte[] { 0, 42, 5 });

                Assert.NotNull(waitFor(clientReceived, d => d.SequenceEqual(new byte[] { 128, 9, 5 })));
                Thread.Sleep(300);
                lock (serverReceived) Assert.Single(serverReceived);
                lock (clientReceived) Assert.Single(clientReceived);
            }
            finally
            {
                clientServer.Stop();
                relay.Close();
            }
        }

        [Fact]
        public void MatchmakerAnswersLobbyAndFindsGameServer()
        {
            Server server = new Server(0);
            new Matchmaker(server, IPAddress.Loopback, 35000);
            UDPServer.UDPClient.Server client = new UDPServer.UDPClient.Server("127.0.0.1", server.Port);
            List<byte[]> received = new List<byte[]>();
            client.ReceiveUdpData += data => { lock (received) received.Add(data); };
            ulong steamID = 76561190000000001;
            try
            {
                // As MatchmakingLobby.delayedSendCreateLobby sends it.
                List<byte> create = new List<byte>();
                create.Add((byte)Udp_ToMasterServer_Msg.id);
                create.Add((byte)Udp_ToMasterServer_Msg.create_lobby);
                create.AddRange(BitConverter.GetBytes(steamID));
                create.AddRange(Utils.ServerVersionHash());
                create.AddRange(Utils.LobbyCodeBytes(""));
                client.SendUDPRel(create.ToArray());

                byte[] info = waitFor(received, d => d[0] == (byte)MasterServer_Heartbeat_Msg.id && d[1] == (byte)MasterServer_Heartbeat_Msg.lobby_info);
                Assert.NotNull(info);
                Assert.Equal(0, info[2]);
                int lobbyID = BitConverter.ToInt32(info, 3);
                Assert.Equal(steamID, BitConverter.ToUInt64(info, 15));
                byte[] status = waitFor(received, d => d[0] == (byte)MasterServer_Heartbeat_Msg.id && d[1] == (byte)MasterServer_Heartbeat_Msg.gameserver_status);
                Assert.NotNull(status);
                Assert.Equal(16, status.Length);
                Assert.Equal(1, status[15]);

                // As MatchmakingLobby.StartQueueingClick sends it from the custom lobby panel.
                List<byte> start = new List<byte>();
                start.Add((byte)Udp_ToMasterServer_Msg.id);
                start.Add((byte)Udp_ToMasterServer_Msg.start_queueing);
                start.AddRange(BitConverter.GetBytes(steamID));
                start.AddRange(BitConverter.GetBytes(lobbyID));
                start.AddRange(Utils.LobbyCodeBytes(""));
                start.Add(4);
                start.AddRange(Encoding.UTF8.GetBytes("Test"));
                start.Add(0);
                client.SendUdp(start.ToArray());

                byte[] found = waitFor(received, d => d[0] == (byte)MasterServer_Heartbeat_Msg.id && d[1] == (byte)MasterServer_Heartbeat_Msg.found_game_server);
                Assert.NotNull(found);
                Assert.Equal(35000, BitConverter.ToInt32(found, 2));
                Assert.Equal(4, found[6]);
                Assert.Equal(IPAddress.Loopback, new IPAddress(found.Skip(7).Take(4).ToArray()));
                Assert.Equal(1, found[11]);
            }
            finally
            {
                client.Stop();
            }
        }
    }
}
