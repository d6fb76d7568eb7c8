using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UDPServer
{
    /// <summary>
    /// The UDP socket under both Server classes (UDPServer.UDPClient.Server and
    /// CubeRacer2Server.Server). A plain send is one datagram. A "Rel" send is framed as
    /// 127,0,0,1 + a 4-byte sequence number + the payload and is sent again every
    /// <see cref="resendMilliseconds"/> until the receiver answers with the ack 127,0,0,2 + the
    /// same number, or <see cref="maxSends"/> sends were made. The receiving side acks every Rel
    /// datagram and hands each sequence number's payload on once. Datagrams that begin 127,0,0
    /// are this library's control packets and are never handed on, so receivers see payloads only.
    /// </summary>
    internal class RelSocket
    {
        private const byte relKind = 1;
        private const byte ackKind = 2;
        private const int headerLength = 8;
        private const int resendMilliseconds = 100;
        private const int maxSends = 50;
        private const int rememberedSequences = 1024;

        private class Pending
        {
            public IPEndPoint To;
            public byte[] Datagram;
            public int Sends;
        }

        private class Received
        {
            public HashSet<uint> Set = new HashSet<uint>();
            public Queue<uint> Order = new Queue<uint>();
        }

        private readonly Socket socket;
        private readonly Action<IPEndPoint, byte[]> receive;
        private readonly Dictionary<uint, Pending> pending = new Dictionary<uint, Pending>();
        private readonly Dictionary<IPEndPoint, Received> received = new Dictionary<IPEndPoint, Received>();
        private readonly Timer resendTimer;
        /// <summary>
        /// Starts at a random number, so a receiver that still remembers an earlier socket's
        /// numbers for the same address does not take new packets for duplicates.
        /// </summary>
        private uint nextSequence = (uint)new Random().Next();
        private volatile bool stopped;

        /// <summary>
        /// Binds a UDP socket on the given port of this machine (0 = any free port) and starts
        /// receiving; receive is called on the receive thread with each payload.
        /// </summary>
        public RelSocket(int port, Action<IPEndPoint, byte[]> receive)
        {
            this.receive = receive;
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Any, port));
            // Lets the receive loop look at the stop flag now and then.
            socket.ReceiveTimeout = 250;

            Thread thread = new Thread(receiveLoop);
            thread.IsBackground = true;
            thread.Name = "UDP receive " + Port;
            thread.Start();

            resendTimer = new Timer(resend, null, resendMilliseconds, resendMilliseconds);
        }

        public int Port
        {
            get { return ((IPEndPoint)socket.LocalEndPoint).Port; }
        }

        public void Send(IPEndPoint to, byte[] data)
        {
            try
            {
                socket.SendTo(data, to);
            }
            catch (SocketException)
            {
                // A lost datagram, as UDP may lose any.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void SendRel(IPEndPoint to, byte[] data)
        {
            Pending p = new Pending();
            p.To = to;
            lock (pending)
            {
                uint sequence = nextSequence++;
                p.Datagram = frame(relKind, sequence, data);
                pending[sequence] = p;
            }
            Send(to, p.Datagram);
        }

        public void Stop()
        {
            stopped = true;
            resendTimer.Dispose();
            socket.Close();
        }

        private static byte[] frame(byte kind, uint sequence, byte[] payload)
        {
            byte[] datagram = new byte[headerLength + payload.Length];
            datagram[0] = 127;
            datagram[3] = kind;
            datagram[4] = (byte)(sequence >> 24);
            datagram[5] = (byte)(sequence >> 16);
            datagram[6] = (byte)(sequence >> 8);
            datagram[7] = (byte)sequence;
            Buffer.BlockCopy(payload, 0, datagram, headerLength, payload.Length);
            return datagram;
        }

        private void resend(object state)
        {
            List<Pending> due = new List<Pending>();
            lock (pending)
            {
                foreach (KeyValuePair<uint, Pending> pair in new List<KeyValuePair<uint, Pending>>(pending))
                {
                    pair.Value.Sends++;
                    if (pair.Value.Sends >= maxSends)
                    {
                        pending.Remove(pair.Key);
                    }
                    due.Add(pair.Value);
                }
            }
            foreach (Pending p in due)
            {
                Send(p.To, p.Datagram);
            }
        }

        private void receiveLoop()
        {
            byte[] buffer = new byte[65536];
            while (!stopped)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = socket.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    // The timeout, or the error of an earlier send to a closed port.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                byte[] data = new byte[length];
                Buffer.BlockCopy(buffer, 0, data, 0, length);
                byte[] payload = unwrap((IPEndPoint)from, data);
                if (payload != null)
                {
                    try
                    {
                        receive((IPEndPoint)from, payload);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("[UDP] Receive handler failed: " + e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the payload to hand on, or null for control packets and repeated Rel packets.
        /// </summary>
        private byte[] unwrap(IPEndPoint from, byte[] data)
        {
            if (data.Length < 3 || data[0] != 127 || data[1] != 0 || data[2] != 0)
            {
                return data;
            }
            if (data.Length < headerLength)
            {
                return null;
            }

            uint sequence = (uint)(data[4] << 24 | data[5] << 16 | data[6] << 8 | data[7]);
            if (data[3] == ackKind)
            {
                lock (pending)
                {
                    pending.Remove(sequence);
                }
                return null;
            }
            if (data[3] != relKind)
            {
                return null;
            }

            Send(from, frame(ackKind, sequence, new byte[0]));

            Received r;
            if (!received.TryGetValue(from, out r))
            {
                r = new Received();
                received[from] = r;
            }
            if (!r.Set.Add(sequence))
            {
                return null;
            }
            r.Order.Enqueue(sequence);
            if (r.Order.Count > rememberedSequences)
            {
                r.Set.Remove(r.Order.Dequeue());
            }

            byte[] payload = new byte[data.Length - headerLength];
            Buffer.BlockCopy(data, headerLength, payload, 0, payload.Length);
            return payload;
        }
    }
}
