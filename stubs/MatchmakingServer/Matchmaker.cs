// Stand-in for the outside matchmaking server that MatchmakingLobby talks to; the real one is not
// part of this project. Written from what MatchmakingLobby.cs sends and parses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using CubeRacer2Server;

namespace MatchmakingServer
{
    /// <summary>
    /// Keeps lobbies and answers MatchmakingLobby's Udp_ToMasterServer_Msg messages with the
    /// MasterServer_Heartbeat_Msg replies that MatchmakingLobby.Server_ReceiveUdpData parses.
    /// A queue starts at once: every game found is on the one game server it was given.
    /// Requests: id, kind, the sender's steam id (8 bytes), then per kind the lobby id (4 bytes),
    /// Utils.ServerVersionHash, Utils.LobbyCodeBytes, and a name and a password each preceded by
    /// its length. Numbers are BitConverter's, as MatchmakingLobby writes and reads them.
    /// </summary>
    public class Matchmaker
    {
        /// <summary>
        /// Length of the lobby code in replies: lobby_info reads it at 7 and the users at 15.
        /// </summary>
        private const int replyCodeLength = 8;
        private const int maxPlayers = 16;
        private const int amountRounds = 6;

        private class Member
        {
            public ulong SteamID;
            public IPEndPoint EndPoint;
        }

        private class Lobby
        {
            public int ID;
            public string Code = "";
            public string Name = "";
            public string Password = "";
            public bool Queueing;
            /// <summary>
            /// Teamrace, skills, rapid, skill boxes and map (255 = any), as the host sends them.
            /// </summary>
            public byte[] Gamemode;
            /// <summary>
            /// The host first.
            /// </summary>
            public List<Member> Members = new List<Member>();
        }

        private readonly Server server;
        private readonly IPAddress gameServerIP;
        private readonly int gameServerPort;
        private readonly byte[] versionHash = Utils.ServerVersionHash().ToArray();
        private readonly int codeLength = Utils.LobbyCodeBytes("").Count();
        private readonly List<Lobby> lobbies = new List<Lobby>();
        /// <summary>
        /// Started lobbies with a name: the games the server browser lists.
        /// </summary>
        private readonly List<Lobby> games = new List<Lobby>();
        private int nextLobbyID = 1;

        public Matchmaker(Server server, IPAddress gameServerIP, int gameServerPort)
        {
            this.server = server;
            this.gameServerIP = gameServerIP;
            this.gameServerPort = gameServerPort;
            server.ReceiveUdpData += receive;
        }

        private void receive(IPAddress ip, int port, byte[] data)
        {
            if (data.Length < 10 || data[0] != (byte)Udp_ToMasterServer_Msg.id)
            {
                return;
            }
            IPEndPoint from = new IPEndPoint(ip, port);
            ulong steamID = BitConverter.ToUInt64(data, 2);
            Udp_ToMasterServer_Msg kind = (Udp_ToMasterServer_Msg)data[1];
            Console.WriteLine("[MATCHMAKING]: " + kind + " from " + steamID + " at " + from);

            Lobby lobby = lobbyOf(steamID);
            if (lobby != null)
            {
                lobby.Members.First(m => m.SteamID == steamID).EndPoint = from;
            }

            switch (kind)
            {
                case Udp_ToMasterServer_Msg.create_lobby:
                    {
                        leave(steamID);
                        lobby = newLobby(steamID, from);
                        lobby.Code = Utils.LobbyCodeString(data, 10 + versionHash.Length);
                        sendLobbyInfo(lobby);
                        sendStatus(from, data, 10);
                        sendBrowser(from);
                        break;
                    }
                case Udp_ToMasterServer_Msg.join_lobby:
                    {
                        int lobbyID = BitConverter.ToInt32(data, 10);
                        Console.WriteLine("[MATCHMAKING]: join_lobby for lobby " + lobbyID);
                        leave(steamID);
                        lobby = lobbies.Find(l => l.ID == lobbyID);
                        if (lobby == null)
                        {
                            lobby = newLobby(steamID, from);
                        }
                        else
                        {
                            lobby.Members.Add(new Member { SteamID = steamID, EndPoint = from });
                        }
                        sendLobbyInfo(lobby);
                        sendStatus(from, data, 14);
                        break;
                    }
                case Udp_ToMasterServer_Msg.leave_lobby:
                    {
                        leave(steamID);
                        break;
                    }
                case Udp_ToMasterServer_Msg.lobby_watchdog:
                    {
                        if (lobby != null)
                        {
                            server.SendUdp(ip, port, lobbyInfo(lobby));
                        }
                        sendStatus(from, data, 14);
                        sendBrowser(from);
                        break;
                    }
                case Udp_ToMasterServer_Msg.gamemode_switch:
                    {
                        if (lobby != null && lobby.Members[0].SteamID == steamID && data.Length >= 14 + codeLength + 5)
                        {
                            lobby.Code = Utils.LobbyCodeString(data, 14);
                            lobby.Gamemode = new byte[5];
                            Array.Copy(data, 14 + codeLength, lobby.Gamemode, 0, 5);

                            List<byte> reply = new List<byte>();
                            reply.Add((byte)MasterServer_Heartbeat_Msg.id);
                            reply.Add((byte)MasterServer_Heartbeat_Msg.gamemode_switch);
                            reply.AddRange(BitConverter.GetBytes(lobby.ID));
                            reply.AddRange(codeBytes(lobby.Code));
                            reply.AddRange(lobby.Gamemode);
                            foreach (Member m in lobby.Members.Skip(1))
                            {
                                server.SendUdp(m.EndPoint.Address, m.EndPoint.Port, reply.ToArray());
                            }
                        }
                        break;
                    }
                case Udp_ToMasterServer_Msg.queue_solo:
                    {
                        leave(steamID);
                        lobby = newLobby(steamID, from);
                        int index = 10 + versionHash.Length;
                        lobby.Code = Utils.LobbyCodeString(data, index);
                        readNameAndPassword(lobby, data, index + codeLength);
                        start(lobby);
                        break;
                    }
                case Udp_ToMasterServer_Msg.start_queueing:
                    {
                        if (lobby == null)
                        {
                            lobby = newLobby(steamID, from);
                        }
                        lobby.Code = Utils.LobbyCodeString(data, 14);
                        readNameAndPassword(lobby, data, 14 + codeLength);
                        start(lobby);
                        break;
                    }
                case Udp_ToMasterServer_Msg.stop_queueing:
                    {
                        if (lobby != null)
                        {
                            lobby.Queueing = false;
                            sendLobbyInfo(lobby);
                        }
                        break;
                    }
            }
        }

        private Lobby lobbyOf(ulong steamID)
        {
            return lobbies.Find(l => l.Members.Any(m => m.SteamID == steamID));
        }

        private Lobby newLobby(ulong steamID, IPEndPoint from)
        {
            Lobby lobby = new Lobby();
            lobby.ID = nextLobbyID++;
            lobby.Members.Add(new Member { SteamID = steamID, EndPoint = from });
            lobbies.Add(lobby);
            return lobby;
        }

        private void leave(ulong steamID)
        {
            Lobby lobby = lobbyOf(steamID);
            if (lobby != null)
            {
                lobby.Members.RemoveAll(m => m.SteamID == steamID);
                if (lobby.Members.Count == 0)
                {
                    lobbies.Remove(lobby);
                }
                else
                {
                    sendLobbyInfo(lobby);
                }
            }
        }

        private static void readNameAndPassword(Lobby lobby, byte[] data, int index)
        {
            if (index < data.Length && index + 1 + data[index] < data.Length)
            {
                int nameLength = data[index];
                int passwordLength = data[index + 1 + nameLength];
                if (nameLength > 0)
                {
                    lobby.Name = Encoding.UTF8.GetString(data, index + 1, nameLength);
                    lobby.Password = Encoding.UTF8.GetString(data, index + 2 + nameLength, passwordLength);
                }
            }
        }

        /// <summary>
        /// Sends the lobby, now queueing, and then the game server to all its members, and drops
        /// the lobby (its members leave it on found_game_server). A named lobby stays listed in
        /// the server browser, and its members may force the game modes.
        /// </summary>
        private void start(Lobby lobby)
        {
            lobby.Queueing = true;
            sendLobbyInfo(lobby);

            byte[] ip = gameServerIP.GetAddressBytes();
            List<byte> found = new List<byte>();
            found.Add((byte)MasterServer_Heartbeat_Msg.id);
            found.Add((byte)MasterServer_Heartbeat_Msg.found_game_server);
            found.AddRange(BitConverter.GetBytes(gameServerPort));
            found.Add((byte)ip.Length);
            found.AddRange(ip);
            found.Add(lobby.Name.Length > 0 ? (byte)1 : (byte)0);
            foreach (Member m in lobby.Members)
            {
                server.SendUDPRel(m.EndPoint.Address, m.EndPoint.Port, found.ToArray());
            }
            Console.WriteLine("[MATCHMAKING]: Lobby " + lobby.ID + " sent to game server " + gameServerIP + ":" + gameServerPort);

            lobbies.Remove(lobby);
            if (lobby.Name.Length > 0)
            {
                games.RemoveAll(g => g.Name == lobby.Name);
                games.Add(lobby);
            }
        }

        private byte[] codeBytes(string code)
        {
            byte[] bytes = new byte[replyCodeLength];
            byte[] encoded = Utils.LobbyCodeBytes(code).ToArray();
            Array.Copy(encoded, bytes, Math.Min(encoded.Length, bytes.Length));
            return bytes;
        }

        private byte[] lobbyInfo(Lobby lobby)
        {
            List<byte> info = new List<byte>();
            info.Add((byte)MasterServer_Heartbeat_Msg.id);
            info.Add((byte)MasterServer_Heartbeat_Msg.lobby_info);
            info.Add(lobby.Queueing ? (byte)1 : (byte)0);
            info.AddRange(BitConverter.GetBytes(lobby.ID));
            info.AddRange(codeBytes(lobby.Code));
            foreach (Member m in lobby.Members)
            {
                info.AddRange(BitConverter.GetBytes(m.SteamID));
            }
            return info.ToArray();
        }

        private void sendLobbyInfo(Lobby lobby)
        {
            byte[] info = lobbyInfo(lobby);
            foreach (Member m in lobby.Members)
            {
                server.SendUDPRel(m.EndPoint.Address, m.EndPoint.Port, info);
            }
        }

        /// <summary>
        /// gameserver_status: not burning, the players queueing, no game server busy of one, and
        /// whether the request's version hash (at hashIndex) is this build's.
        /// </summary>
        private void sendStatus(IPEndPoint to, byte[] request, int hashIndex)
        {
            bool sameVersion = request.Length >= hashIndex + versionHash.Length
                && request.Skip(hashIndex).Take(versionHash.Length).SequenceEqual(versionHash);
            List<byte> status = new List<byte>();
            status.Add((byte)MasterServer_Heartbeat_Msg.id);
            status.Add((byte)MasterServer_Heartbeat_Msg.gameserver_status);
            status.Add(0);
            status.AddRange(BitConverter.GetBytes(lobbies.Where(l => l.Queueing).Sum(l => l.Members.Count)));
            status.AddRange(BitConverter.GetBytes(0));
            status.AddRange(BitConverter.GetBytes(1));
            status.Add(sameVersion ? (byte)1 : (byte)0);
            server.SendUdp(to.Address, to.Port, status.ToArray());
        }

        /// <summary>
        /// serverbrowser_data, page 0: per listed game its players, maximum players, round, rounds,
        /// then its name and password each preceded by its length (the order
        /// MenuServerBrowser.SetData takes them in).
        /// </summary>
        private void sendBrowser(IPEndPoint to)
        {
            List<byte> browser = new List<byte>();
            browser.Add((byte)MasterServer_Heartbeat_Msg.id);
            browser.Add((byte)MasterServer_Heartbeat_Msg.serverbrowser_data);
            browser.AddRange(BitConverter.GetBytes(0));
            foreach (Lobby game in games)
            {
                byte[] name = Encoding.UTF8.GetBytes(game.Name);
                byte[] password = Encoding.UTF8.GetBytes(game.Password);
                browser.Add((byte)game.Members.Count);
                browser.Add(maxPlayers);
                browser.Add(1);
                browser.Add(amountRounds);
                browser.Add((byte)name.Length);
                browser.AddRange(name);
                browser.Add((byte)password.Length);
                browser.AddRange(password);
            }
            server.SendUdp(to.Address, to.Port, browser.ToArray());
        }
    }
}
