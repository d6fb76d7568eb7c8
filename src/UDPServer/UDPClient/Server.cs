using System;
using System.Net;
using System.Net.Sockets;

namespace UDPServer.UDPClient
{
    /// <summary>
    /// Client side of the UDP library: a socket on a free local port that talks to one server.
    /// ReceiveUdpData is raised on the socket's receive thread with each payload (see RelSocket
    /// for the Rel framing).
    /// </summary>
    public class Server
    {
        public event Action<byte[]> ReceiveUdpData;

        private readonly IPEndPoint remote;
        private readonly RelSocket socket;

        /// <summary>
        /// ip is an address, or a host name that resolves to an IPv4 address.
        /// </summary>
        public Server(string ip, int port)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address))
            {
                address = Array.Find(Dns.GetHostAddresses(ip), a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            remote = new IPEndPoint(address, port);
            socket = new RelSocket(0, socket_Receive);
        }

        public void SendUdp(byte[] data)
        {
            socket.Send(remote, data);
        }

        public void SendUDPRel(byte[] data)
        {
            socket.SendRel(remote, data);
        }

        /// <summary>
        /// Closes the socket; unacknowledged Rel packets are dropped. May be called from a
        /// ReceiveUdpData handler.
        /// </summary>
        public void Stop()
        {
            socket.Stop();
        }

        private void socket_Receive(IPEndPoint from, byte[] data)
        {
            ReceiveUdpData?.Invoke(data);
        }
    }
}
