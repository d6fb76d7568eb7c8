using UnityEngine;

/// <summary>
/// Turns a hat to face opposite its owner's horizontal movement. The velocity comes from
/// OtherPlayer if present, else PlayerMovement, else a fixed value. The direction is smoothed and
/// left unchanged while the owner is nearly still. The hat also switches to the ElvizoMenuUI layer
/// in ALL_READY and LOBBY and back to Default otherwise.
/// </summary>
public class HatUprighter : MonoBehaviour
{
    [SerializeField] private float velocityLerpFactor = 10;
    private PlayerMovement playerMovement;
    private OtherPlayer otherPlayer;
    private Network network;

    private Quaternion lastRot = Quaternion.identity;
    private Vector3 curFlatVelocity = Vector3.forward;
    void Start()
    {
        playerMovement = GetComponentInParent<PlayerMovement>();
        otherPlayer = GetComponentInParent<OtherPlayer>();
        network = FindObjectOfType<Network>();
        if (network != null)
        {
            network.GameStateChange += Network_GameStateChange;
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        try
        {
            if (newState == GameState.ALL_READY || newState == GameState.LOBBY)
            {
                Utils.SetLayerRecursively(gameObject, LayerMask.NameToLayer("ElvizoMenuUI"));
            }
            else
            {
                Utils.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Default"));
            }
        }
        catch (System.Exception){}
    }

    void Update()
    {
        Vector3 curVelocity = Vector3.zero;
        if (otherPlayer != null)
        {
            curVelocity = otherPlayer.Velocity;
        }
        else if (playerMovement != null)
        {
            curVelocity = playerMovement.Velocity;
        }
        else
        {
            // With no owner, a fixed -Z velocity means the LookAt below turns the hat toward +Z.
            curVelocity = new Vector3(0, 0, -10);
        }
        Vector3 flatVelocity = new Vector3(curVelocity.x, 0, curVelocity.z);
        // Below 1 unit per second the smoothed direction is not updated.
        if (flatVelocity.magnitude >= 1f)
        {
            // With factor 10 at 60 fps the direction moves about 0.17 of the way per frame.
            curFlatVelocity = Vector3.Lerp(curFlatVelocity, flatVelocity, Time.deltaTime * velocityLerpFactor);
            lastRot = transform.rotation;
        }
        else
        {
            transform.rotation = lastRot;
        }
        // Looking at position minus velocity faces the hat away from the direction of travel.
        transform.LookAt(transform.position - curFlatVelocity, Vector3.up);

        // Pins the hat to its parent's origin every frame.
        transform.localPosition = Vector3.zero;
    }
}
