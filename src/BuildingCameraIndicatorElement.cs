/*
 * Shows one floating marker for another player's camera. Assigning PlayerID looks that player up
 * through Network and applies their name and skin material. Each frame the name label turns to
 * face MainCameraTransform, which the creator must assign.
 */
using UnityEngine;
using TMPro;

public class BuildingCameraIndicatorElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private MeshRenderer cubeMeshRenderer;
    [SerializeField]
    private TextMeshPro textMeshPlayername;
    [SerializeField]
    private Transform playernameParent;

    private Network network;

    public Transform MainCameraTransform { get; set; }

    private byte playerID;
    public byte PlayerID { get => playerID;
        set
        {
            playerID = value;
            // Network is looked up here as well as in Start because BuildingCameraIndicators sets
            // PlayerID right after Instantiate, before Start has run. An unknown ID leaves the
            // previous name and material in place.
            if (network == null)
                network = FindObjectOfType<Network>();

            PlayerInfo pi = network.GetPlayer(playerID);
            if (pi != null) 
            {
                textMeshPlayername.text = pi.playername;
                cubeMeshRenderer.sharedMaterial = Skins.Inst.skins[pi.skin].skinMaterial;
            }
        }
    }

    private void Start()
    {
        if (network == null)
            network = FindObjectOfType<Network>();
    }

    private void Update()
    {
        playernameParent.LookAt(MainCameraTransform);
    }


}
