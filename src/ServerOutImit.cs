/// <summary>
/// Stands in for the socket between the in-process server and its client: the server hands the
/// packets for the client at address 0, port 0 to SendUdp, and the client receives them through
/// ReceiveUdpData, on the server's thread.
/// </summary>
public class ServerOutImit
{
    public event System.Action<byte[]> ReceiveUdpData;

    public void SendUdp(byte[] data)
    {
        ReceiveUdpData?.Invoke(data);
    }
}
