/*
 * Tests the in-process server in two ways. One feeds raw messages to ServerProgram through DataIn
 * and captures its replies from a ServerOutImit. The other sends a Rel packet between a Server and
 * a client through a loopback relay that drops datagrams. Replies arrive on other threads, so each
 * received list is locked on every access, and waitFor polls it. Console output is routed through
 * TeeWriter, so server log lines can be asserted while they still print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CubeRacer2Server;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The in-process server loop and Rel delivery over loopback.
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
            // 200 tries at 10 ms each give about two seconds; on a timeout it returns null, so
            // callers assert NotNull.
            for (int i = 0; i < 200; i++)
            {
                // The lock is held only while scanning, so the receiving thread can add payloads
                // during the sleep.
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

            /// <summary>
            /// Characters written here go to both the original console and the buffer; the lock
            /// stops ToString from reading the buffer while another thread appends to it.
            /// </summary>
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
            // As the main menu does before a game that is not the tutorial.
            ServerInfo.PreInfoIsTutorial = false;
            GameObject serverObject = new GameObject("ServerProgram");
            try
            {
                ServerProgram program = serverObject.AddComponent<ServerProgram>();
                ServerOutImit imit = new ServerOutImit();
                List<byte[]> received = new List<byte[]>();
                imit.ReceiveUdpData += data => { lock (received) received.Add(data); };
                program.RegisterServerOutImit(imit);

                // Admin settings (0,11) from an id that is not connected are ignored.
                program.DataIn(new byte[] { 0, 11, 3, 255, 255, 255, 255, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2, 0, 0, 0 });
                // This gives the server loop time to handle the message, since the assert checks
                // that a log line is absent and could pass too early.
                Thread.Sleep(200);
                Assert.DoesNotContain("Received admin settings", log.ToString());

                // Connect: 0,0, then the additional bytes' length (4 bytes, big-endian) and the bytes.
                program.DataIn(new byte[] { 0, 0, 0, 0, 0, 2, 7, 8 });

                // The connect is accepted once this exact three-byte reply arrives.
                Assert.NotNull(waitFor(received, d => d.SequenceEqual(new byte[] { 128, 0, 0 })));
                Assert.Contains("Player connected. ID: [0]", log.ToString());

                // The state (128,2,state) goes to every client every 100 ms.
                Thread.Sleep(1000);
                int states;
                lock (received)
                {
                    states = received.Count(d => d.Length == 3 && d[0] == 128 && d[1] == 2);
                }
                // One second at 100 ms gives about 10 state messages; the range from 7 to 13
                // allows for timer jitter on either side.
                Assert.InRange(states, 7, 13);

                // A player who leaves (0,14 with its ID) is disconnected by the next watchdog tick.
                program.DataIn(new byte[] { 0, 14, 0 });
                // The log is polled for up to 30 × 100 ms, which is three seconds, leaving room
                // for the next watchdog tick.
                for (int i = 0; i < 30 && !log.ToString().Contains("Disconnected player [0]"); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Contains("Disconnected player [0]", log.ToString());
            }
            finally
            {
                Console.SetOut(console);
                UnityEngine.Object.Destroy(serverObject);
                // This frame lets the deferred Destroy run before another test starts a server.
                StandInHost.RunFrame(0.02f);
            }
        }

        [Fact]
        public void RelPacketArrivesThroughDroppedDatagrams()
        {
            // The server's actual port is read afterwards from server.Port.
            Server server = new Server(0);
            List<byte[]> serverReceived = new List<byte[]>();
            server.ReceiveUdpData += (ip, port, data) =>
            {
                lock (serverReceived) serverReceived.Add(data);
                // The reply echoes the request's third byte so the client can match it, and it is
                // sent as Rel so that it too must get past the relay's drop.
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
                        // Closing the relay in the finally block makes Receive throw, which ends
                        // this thread.
                        data = relay.Receive(ref from);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // Anything not sent from the server's port is taken as coming from the client,
                    // and its endpoint is remembered as the address for replies.
                    if (from.Port != server.Port)
                    {
                        client = from;
                        // The first datagram in each direction is swallowed and later ones are
                        // forwarded, so delivery succeeds only if the sender resends.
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
            // As a background thread it cannot keep the test process alive if the relay is never
            // closed.
            relayThread.IsBackground = true;
            relayThread.Start();

            // The client is pointed at the relay rather than at the server, so every datagram
            // passes through the drop logic.
            UDPServer.UDPClient.Server clientServer = new UDPServer.UDPClient.Server("127.0.0.1", relayPort);
            List<byte[]> clientReceived = new List<byte[]>();
            clientServer.ReceiveUdpData += data => { lock (clientReceived) clientReceived.Add(data); };
            try
            {
                clientServer.SendUDPRel(new byte[] { 0, 42, 5 });

                Assert.NotNull(waitFor(clientReceived, d => d.SequenceEqual(new byte[] { 128, 9, 5 })));
                // After the reply has arrived, this wait lets any late resends come in; exactly
                // one payload on each side means resent copies were not delivered twice.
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
    }
}
