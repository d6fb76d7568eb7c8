/*
 * Displays one row of an Elo rank list. Each property setter stores its value and at once pushes
 * it into the bound TextMeshPro texts, mesh materials or object activation, so callers drive the
 * row only by assigning Playername, Rank, EloPoints, IsSelf, IsFriend and IsVisible. EloPoints
 * also keeps a single rank icon spawned under eloRankIconSpawn, and replaces it only when the rank
 * band from Ranks.Inst changes.
 */
using UnityEngine;
using TMPro;

public class EloranklistRow : MonoBehaviour
{
    [SerializeField] TextMeshPro textPlayername = null;
    [SerializeField] TextMeshPro textEloPoints = null;
    [SerializeField] TextMeshPro textRank = null;
    [SerializeField] GameObject[] invisObjects = null;
    [SerializeField] MeshRenderer[] colorMeshes = null;
    [SerializeField] Material notSelfMaterial = null;
    [SerializeField] Material isSelfMaterial = null;
    [SerializeField] Material isFriendMaterial = null;
    [SerializeField] Transform eloRankIconSpawn = null;

    string playername = "";
    int rank = 0;
    int eloPoints = 0;
    bool isSelf = false;
    bool isFriend = false;
    bool isVisible = true;

    /// <summary>
    /// The rank icon spawned by EloPoints. It stays null until the points first change, and
    /// IsVisible shows or hides it together with invisObjects.
    /// </summary>
    GameObject instRankIcon = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// If the current font lacks any character of the name, GenLanguage supplies a compatible font
    /// asset, and the text is then rebuilt with it.
    /// </summary>
    public string Playername { get { return playername; } set { playername = value; textPlayername.text = playername; if (!textPlayername.font.HasCharacters(playername)) { textPlayername.font = GenLanguage.GetCompatibleFontAsset(playername, textPlayername.font); textPlayername.UpdateFontAsset(); } } }
    public int Rank { get { return rank; } set { rank = value; textRank.text = rank + "."; } }
    /// <summary>
    /// Points are stored in hundredths, so 1234 shows as "12.34". The setter does work only when
    /// the value differs, so assigning 0 to a fresh row sets no text and spawns no icon. The icon
    /// is recreated when none exists or when the points fall into another rank band.
    /// </summary>
    public int EloPoints { get { return eloPoints; } set { int prevEloPoints = eloPoints; eloPoints = value; if (prevEloPoints != eloPoints) { textEloPoints.text = (eloPoints * 0.01f).ToString("0.00"); int eloRank = Ranks.Inst.GetRank(eloPoints); int prevEloRank = Ranks.Inst.GetRank(prevEloPoints); if (instRankIcon == null || eloRank != prevEloRank) { if (instRankIcon != null) {Destroy(instRankIcon); instRankIcon = null;} instRankIcon = Instantiate(Ranks.Inst.ranks[eloRank].rankIconPrefab, eloRankIconSpawn); instRankIcon.transform.localPosition = Vector3.zero; instRankIcon.transform.localRotation = Quaternion.identity; instRankIcon.transform.localScale = new Vector3(1, 1, 1); } } } }
    /// <summary>
    /// IsSelf and IsFriend both write the same colorMeshes, so whichever of them changed last
    /// decides the material. Clearing either flag falls back to notSelfMaterial.
    /// </summary>
    public bool IsSelf { get { return isSelf; } set { bool wasSelf = isSelf; isSelf = value; if (isSelf != wasSelf) { for (int i = 0; i < colorMeshes.Length; i++) { colorMeshes[i].sharedMaterial = isSelf ? isSelfMaterial : notSelfMaterial; } } } }
    public bool IsFriend { get { return isFriend; } set { bool wasFriend = isFriend; isFriend = value; if (isFriend != wasFriend) { for (int i = 0; i < colorMeshes.Length; i++) { colorMeshes[i].sharedMaterial = isFriend ? isFriendMaterial : notSelfMaterial; } } } }
    /// <summary>
    /// Acts only on a real change. It applies the flag to every entry of invisObjects and to the
    /// rank icon if one exists.
    /// </summary>
    public bool IsVisible { get { return isVisible; } set { bool wasVisible = isVisible; isVisible = value; if (isVisible != wasVisible) { for (int i = 0; i < invisObjects.Length; i++) { invisObjects[i].SetActive(isVisible); } if (instRankIcon != null) { instRankIcon.SetActive(isVisible); } } } }
}
