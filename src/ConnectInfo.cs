/// <summary>
/// Holds the address, port, player name, skin and horn to connect with.
/// </summary>
public class ConnectInfo
{
    public string ip;
    public int port;
    public string playername;
    public int skin;
    public int horn;
}
