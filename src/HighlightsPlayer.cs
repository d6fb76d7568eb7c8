/*
 * Represents one player inside a highlight replay. ApplyPose copies a recorded position and
 * rotation onto the transform and keeps the recorded velocities. The property setters apply the
 * name, trail colour, skin and material to the visual parts. The name label is detached at start,
 * exposed through PlayernameTextTrans and destroyed separately when this object goes away.
 */
using TMPro;
using UnityEngine;

public class HighlightsPlayer : MonoBehaviour {
    [Header("References")]
    [SerializeField]
    private MeshRenderer meshRenderer;
    [SerializeField]
    private TextMeshPro textMeshPlayername;
    [SerializeField]
    private Transform playernameParent;

    private string playerName = "";
    private Color mainColor = Color.white;

    private GameObject trailParticles;

    private Material skinMaterial;

    /// <summary>
    /// -1 until Skin is set; a negative value selects the default trail coloured with MainColor.
    /// </summary>
    private int skin = -1;

    public ParticleSystem[] TrailParticleSystems { get; protected set; } = new ParticleSystem[0];
    public TrailRenderer[] TrailRenderers { get; protected set; } = new TrailRenderer[0];

    // Start is called before the first frame update
    void Start() {
        // Once unparented, the label keeps its world pose and no longer follows this transform,
        // which is why OnDestroy has to remove it.
        playernameParent.parent = null;
    }

    // Update is called once per frame
    void Update() {

    }

    public void ApplyPose(RecordingData recordingData) {
        Position = recordingData.worldPos;
        Rotation = recordingData.rot;
        Velocity = recordingData.velocity;
        AngularVelocity = recordingData.angularVelocity;
    }

    public Vector3 Position {
        get {
            return transform.position;
        }
        set {
            transform.position = value;
        }
    }

    public Quaternion Rotation {
        get {
            return transform.rotation;
        }
        set {
            transform.rotation = value;
        }
    }

    /// <summary>
    /// Only stored from the recording; nothing here moves the object by these values.
    /// </summary>
    public Vector3 Velocity { get; protected set; }
    public Vector3 AngularVelocity { get; protected set; }

    public string PlayerName {
        get {
            return playerName;
        }
        set {
            playerName = value;
            textMeshPlayername.text = playerName;
        }
    }

    public Color MainColor {
        get {
            return mainColor;
        }
        set {
            mainColor = value;
            // Before Skin is set there is no trail yet, so the colour is only stored and is used
            // when a default trail gets created.
            if (trailParticles != null) {
                trailParticles.GetComponent<TrailWrapper>().Color = mainColor;
            }
        }
    }

    public int Skin {
        get {
            return skin;
        }
        set {
            // Every assignment instantiates another trail (and possibly a mesh) under this object,
            // and earlier ones stay.
            skin = value;
            if (skin < 0) {
                // A negative skin uses skin 0's trail prefab but colours it with MainColor instead
                // of the skin colour.
                trailParticles = Instantiate(Skins.Inst.skins[0].prefabTrail, transform);
                trailParticles.transform.localPosition = Vector3.zero;
                trailParticles.transform.localRotation = Quaternion.identity;

                trailParticles.GetComponent<TrailWrapper>().Color = MainColor;

                TrailRenderers = trailParticles.GetComponent<TrailWrapper>().TrailRenderers;
            } else {
                trailParticles = Instantiate(Skins.Inst.skins[skin].prefabTrail, transform);
                trailParticles.transform.localPosition = Vector3.zero;
                trailParticles.transform.localRotation = Quaternion.identity;

                trailParticles.GetComponent<TrailWrapper>().Color = Skins.Inst.skins[skin].skinColor;
                TrailRenderers = trailParticles.GetComponent<TrailWrapper>().TrailRenderers;
                // A skin mesh is placed under the mesh renderer's transform with an identity local
                // pose and unit scale, and the original renderer is hidden.
                if (Skins.Inst.skins[skin].skinMeshPrefab != null) {
                    GameObject meshObj = Instantiate(Skins.Inst.skins[skin].skinMeshPrefab, meshRenderer.transform);
                    meshObj.transform.localPosition = Vector3.zero;
                    meshObj.transform.localRotation = Quaternion.identity;
                    meshObj.transform.localScale = new Vector3(1, 1, 1);
                    meshRenderer.enabled = false;
                }
            }
        }
    }

    public Material SkinMaterial {
        get {
            return skinMaterial;
        }
        set {
            skinMaterial = value;
            // Assigns through sharedMaterial, so the given material is used as is instead of as a
            // per-renderer copy.
            meshRenderer.sharedMaterial = skinMaterial;
        }
    }

    public Transform PlayernameTextTrans {
        get {
            return playernameParent;
        }
    }

    private void OnDestroy() {
        // Unity's bool check on objects also catches a label that was already destroyed.
        if (playernameParent) {
            Destroy(playernameParent.gameObject);
        }
    }
}
