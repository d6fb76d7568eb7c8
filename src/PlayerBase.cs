using UnityEngine;

/// <summary>
/// Holds per-player identity data; 255 means no ID has been assigned yet.
/// </summary>
public class PlayerBase : MonoBehaviour
{
    public PlayerInfo Info { get; set; } = null;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public byte PlayerID { get; set; } = 255;
    public bool IsSelfPlayer { get; set; } = true;
}
