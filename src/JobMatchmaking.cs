/*
 * Builds a Server for ip and port on the job's worker thread, then sets createdServer so the
 * caller can poll for it and read server.
 */
using UnityEngine;
using UDPServer.UDPClient;

public class JobMatchmaking : ThreadedJob
{
    public bool createdServer = false;
    public Server server;
    public string ip;
    public int port;
    protected override void ThreadFunction()
    {
        server = new Server(ip, port);
        createdServer = true;
    }
}
