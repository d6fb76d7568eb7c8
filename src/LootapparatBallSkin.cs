using UnityEngine;

public class LootapparatBallSkin : MonoBehaviour
{
    [SerializeField] private MeshRenderer skinMeshRenderer;

    /// <summary>
    /// Stays -1 until a skin is set.
    /// </summary>
    private int skinID = -1;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int SkinID
    {
        get => skinID;
        // Setting the id also swaps the shared material, so the id must be a valid index into the
        // skins array.
        set
        {
            skinID = value;
            this.skinMeshRenderer.sharedMaterial = Skins.Inst.skins[skinID].skinMaterial;
        }
    }
}
