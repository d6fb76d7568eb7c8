/*
 * One row of the end-of-game ranking: the properties write straight through to their text meshes,
 * and SetTeamMaterial recolours the row in team mode.
 */
using UnityEngine;
using TMPro;

public class GameEndListPlayerElement : MonoBehaviour
{
    #region Inspector Variables

    [Header("References")]
    [SerializeField] private TextMeshPro textMeshPosition;
    [SerializeField] private TextMeshPro textMeshPlayername;
    [SerializeField] private TextMeshPro textMeshPoints;

    [SerializeField] private MeshRenderer[] toColorMeshes;

    #endregion

    #region Member Variables

    /// <summary>
    /// The rank is kept as a number because the text shows it with a trailing dot.
    /// </summary>
    private int positionInGoal;

    #endregion

    #region Properties

    public string Playername
    {
        get
        {
            return textMeshPlayername.text;
        }
        set
        {
            textMeshPlayername.text = value;
        }
    }

    public string Points
    {
        get
        {
            return textMeshPoints.text;
        }
        set
        {
            textMeshPoints.text = value;
        }
    }

    public int PositionInGoal
    {
        get
        {
            return positionInGoal;
        }
        set
        {
            // Setting 3 stores 3 and displays "3.".
            positionInGoal = value;
            textMeshPosition.text = positionInGoal.ToString() + ".";
        }
    }

    #endregion

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Assigns sharedMaterial, so every listed renderer uses the given material itself and no
    /// per-renderer instance is created.
    /// </summary>
    public void SetTeamMaterial(Material material)
    {
        for (int i = 0; i < toColorMeshes.Length; i++)
        {
            toColorMeshes[i].sharedMaterial = material;
        }
    }
}
