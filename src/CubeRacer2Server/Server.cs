using System;
using System.Collections.Generic;
using System.Net;
using UDPServer;

namespace CubeRacer2Server
{
    /// <summary>
    /// Server side of the UDP library: listens on a UDP port of this machine, hands every payload
    /// to ReceiveUdpData and answers the clients it has heard from (see RelSocket for the Rel
    /// framing). The in-process client, address 0.0.0.0 port 0 (what ServerProgram.DataIn
    /// injects), is reached through serverOutImit instead of the socket while one is set; that
    /// path loses nothing, so Rel sends go to it plain.
    /// </summary>
    public class Server
    {
        public event Action<IPAddress, int, byte[]> ReceiveUdpData;

        public ServerOutImit serverOutImit;

        private readonly RelSocket socket;
        private readonly List<IPEndPoint> clients = new List<IPEndPoint>();

        /// <summary>
        /// port 0 picks any free port; <see cref="Port"/> tells which.
        /// </summary>
        public Server(int port)
        {
            socket = new RelSocket(port, socket_Receive);
        }

        /// <summary>
        /// The UDP port the server listens on.
        /// </summary>
        public int Port
        {
            get { return socket.Port; }
        }

        /// <summary>
        /// Takes a payload from the given client, as if it arrived on the socket.
        /// </summary>
        public void Socket_ReceiveUdpData(IPAddress ip, int port, byte[] data)
        {
            IPEndPoint from = new IPEndPoint(ip, port);
            lock (clients)
            {
                if (!clients.Contains(from))
                {
                    clients.Add(from);
                }
            }
            ReceiveUdpData?.Invoke(ip, port, data);
        }

        public void SendUdp(IPAddress ip, int port, byte[] data)
        {
            send(new IPEndPoint(ip, port), data, false);
        }

        public void SendUDPRel(IPAddress ip, int port, byte[] data)
        {
            send(new IPEndPoint(ip, port), data, true);
        }

        public void SendUdpAll(byte[] data)
        {
            foreach (IPEndPoint client in clientList())
            {
                send(client, data, false);
            }
        }

        public void SendUdpRelAll(byte[] data)
        {
            foreach (IPEndPoint client in clientList())
            {
                send(client, data, true);
            }
        }

        private List<IPEndPoint> clientList()
        {
            lock (clients)
            {
                return new List<IPEndPoint>(clients);
            }
        }

        private void send(IPEndPoint to, byte[] data, bool rel)
        {
            ServerOutImit imit = serverOutImit;
            if (imit != null && to.Port == 0 && to.Address.Equals(IPAddress.Any))
            {
                imit.SendUdp(data);
            }
            else if (rel)
            {
                socket.SendRel(to, data);
            }
            else
            {
                socket.Send(to, data);
            }
        }

        private void socket_Receive(IPEndPoint from, byte[] data)
        {
            Socket_ReceiveUdpData(from.Address, from.Port, data);
        }
    }
}
