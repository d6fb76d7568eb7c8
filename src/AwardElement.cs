/*
 * Hides an award display at startup and, when Show is called, names the player who holds the most
 * point entries of this element's award type. Start caches the description set in the scene and
 * blanks the texts, so Show must run after Start. Show scans the unchanged points from
 * PointsScreenManager and looks the winner up through Network. It bumps a Steam stat for the local
 * player and dresses the skin renderer from the player's skin, then the private show reveals the
 * translated description and every renderer.
 */
using UnityEngine;
using TMPro;

public class AwardElement : MonoBehaviour
{
    #region Inspector Variables

    [Header("Award Type")]
    [SerializeField] private AwardType awardType;

    [Header("References")]
    [SerializeField] private MeshRenderer[] meshRenderers;
    [SerializeField] private TextMeshPro textMeshPlayername;
    [SerializeField] private TextMeshPro textMeshDescription;
    [SerializeField] private MeshRenderer skinMeshRenderer;
    [SerializeField] private Material transparentMaterial;

    #endregion

    #region Member Variables

    /// <summary>
    /// Holds the description authored in the scene; Start empties the visible text, and show later
    /// writes its translation back.
    /// </summary>
    private string cachedDescription = "";
    private Network network;
    private PointsScreenManager pointsScreenManager;

    #endregion

    void Start()
    {
        network = FindObjectOfType<Network>();
        pointsScreenManager = FindObjectOfType<PointsScreenManager>();
        cachedDescription = textMeshDescription.text;
        textMeshDescription.text = "";
        textMeshPlayername.text = "";

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].enabled = false;
        }
        skinMeshRenderer.enabled = false;
    }

    void Update()
    {
        
    }

    public void Show()
    {
        int intType = (int) awardType;

        PlayerPointsContainer[] playerpoints = pointsScreenManager.PlayerPointsUnChanged;
        int highestAmount = 0;
        // 255 marks no winner and stays so when every count is zero; the rest of Show runs only if
        // GetPlayer returns a player for it.
        byte highestPlayerID = 255;
        for (int i = 0; i < playerpoints.Length; i++)
        {
            int amount = 0;
            for (int k = 0; k < playerpoints[i].oldPoints.Length; k++)
            {
                if (playerpoints[i].oldPoints[k] == intType)
                {
                    amount++;
                }
            }

            for (int k = 0; k < playerpoints[i].newPoints.Length; k++)
            {
                if (playerpoints[i].newPoints[k] == intType)
                {
                    amount++;
                }
            }

            // The strict comparison keeps the earlier player on ties. Example: A with old [2,0]
            // and new [2] counts 2, B with old [2,2,2] counts 3, so B wins award type 2.
            if (amount > highestAmount)
            {
                highestAmount = amount;
                highestPlayerID = playerpoints[i].playerID;
            }
        }

        PlayerInfo info = network.GetPlayer(highestPlayerID);
        if (info != null)
        {
            if (highestPlayerID == Network.OwnID)
            {
                // The stat named after the award's enum value is read and written back one higher,
                // only for the local player.
                if (SteamManager.Initialized)
                {
                    int amount = 0;
                    Steamworks.SteamUserStats.GetStat("stat_perk_" + ((int) awardType).ToString(), out amount);
                    Steamworks.SteamUserStats.SetStat("stat_perk_" + ((int) awardType).ToString(), amount + 1);
                }
            }

            textMeshPlayername.text = info.playername;
            // A non-negative skin indexes the shared skin list. A skin with a mesh prefab gets a
            // child instance at zero local offset and unit scale while the base renderer turns
            // transparent. A negative skin builds a custom material instead.
            if (info.skin >= 0)
            {
                skinMeshRenderer.sharedMaterial = Skins.Inst.skins[info.skin].skinMaterial;
                if (Skins.Inst.skins[info.skin].skinMeshPrefab != null)
                {
                    skinMeshRenderer.sharedMaterial = transparentMaterial;
                    GameObject skinGO = Instantiate(Skins.Inst.skins[info.skin].skinMeshPrefab, skinMeshRenderer.transform);
                    skinGO.transform.localPosition = Vector3.zero;
                    skinGO.transform.localRotation = Quaternion.identity;
                    skinGO.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            else
            {
                skinMeshRenderer.sharedMaterial = CustomSkins.CustomSkin(info);
            }
            
            show();
        }
    }

    private void show()
    {
        textMeshDescription.text = GenLanguage.Translate(cachedDescription);

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].enabled = true;
        }
        skinMeshRenderer.enabled = true;
    }
}
