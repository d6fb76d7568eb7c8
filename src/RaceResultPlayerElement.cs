/*
 * Shows one racer's row on the results screen. Setting Playername, GoalPosition, RaceTime or
 * DeltaTime stores the value and rewrites its text at once. Team recolors the panels, and
 * IsExpanded switches between a narrow and a wide layout by retargeting ElvizoAnim components.
 */
using UnityEngine;
using TMPro;

public class RaceResultPlayerElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshPro textMeshPosition;
    [SerializeField] private TextMeshPro textMeshPlayername;
    [SerializeField] private TextMeshPro textMeshRaceTime;
    [SerializeField] private TextMeshPro textMeshTimeDelta;
    [SerializeField] private Transform posNormal;
    [SerializeField] private Transform posLeftWide;
    [SerializeField] private Transform posLeftHalf;
    [SerializeField] private ElvizoAnim[] animsLeftComplete;
    [SerializeField] private ElvizoAnim[] animsLeftHalf;
    [SerializeField] private MeshRenderer[] toColorPanels;

    /// <summary>
    /// The material the first panel starts with, restored whenever Team is set below zero.
    /// </summary>
    private Material normalMaterial;

    private void Start()
    {
        for (int i = 0; i < animsLeftComplete.Length; i++)
        {
            // Seeds each anim's LocalPosition from where its transform already sits, before
            // updateAnims applies the layout.
            animsLeftComplete[i].LocalPosition = animsLeftComplete[i].transform.localPosition;
        }
        updateAnims();
        normalMaterial = toColorPanels[0].sharedMaterial;
    }

    private void Update()
    {
    }

    bool isExpanded;

    public bool IsExpanded
    {
        get
        {
            return isExpanded;
        }
        set 
        {
            bool oldValue = isExpanded;
            isExpanded = value;
            // The layout is refreshed only on an actual change, so setting the same value again
            // does nothing.
            if(isExpanded != oldValue) updateAnims();
        }
    }

    private void updateAnims()
    {
        for (int i = 0; i < animsLeftComplete.Length; i++)
        {
            animsLeftComplete[i].LocalPosition = IsExpanded ? posLeftWide.localPosition : posNormal.localPosition;
        }
        for (int i = 0; i < animsLeftHalf.Length; i++)
        {
            // When collapsed, the half anims get x scale 0, flattening them horizontally;
            // expanding restores full scale.
            animsLeftHalf[i].Scale = IsExpanded ? new Vector3(1.0f, 1.0f, 1.0f) : new Vector3(0.0f, 1.0f, 1.0f);
        }
    }

    int goalPosition = -1;
    public int GoalPosition
    {
        get
        {
            return goalPosition;
        }
        set
        {
            goalPosition = value;
            // Position 3 is shown as "3.".
            textMeshPosition.text = goalPosition.ToString() + ".";
        }
    }

    string playername = "";
    public string Playername
    {
        get
        {
            return playername;
        }
        set
        {
            playername = value;
            textMeshPlayername.text = playername;
        }
    }

    float raceTime;
    public float RaceTime
    {
        get
        {
            return raceTime;
        }
        set
        {
            raceTime = value;
            // "n3" gives three decimals with culture-dependent group separators, so 83.5 shows as
            // 83.500.
            textMeshRaceTime.text = raceTime.ToString("n3");
        }
    }

    float deltaTime;
    public float DeltaTime
    {
        get
        {
            return deltaTime;
        }
        set
        {
            deltaTime = value;
            // The plus sign is added by hand, so 1.25 shows as +1.250.
            textMeshTimeDelta.text = "+" + deltaTime.ToString("n3");
        }
    }

    int team = -1;
    public int Team
    {
        get
        {
            return team;
        }
        set
        {
            team = value;
            // Team may be set before Start runs, so the default material is captured here as well.
            if (normalMaterial == null)
            {
                normalMaterial = toColorPanels[0].sharedMaterial;
            }
            if (team < 0)
            {
                for (int i = 0; i < toColorPanels.Length; i++)
                {
                    toColorPanels[i].sharedMaterial = normalMaterial;
                }
            }
            else
            {
                for (int i = 0; i < toColorPanels.Length; i++)
                {
                    // Assigning sharedMaterial swaps in the team asset without making a
                    // per-renderer copy; team must be a valid index into
                    // TeamColors.Inst.teamMaterials.
                    toColorPanels[i].sharedMaterial = TeamColors.Inst.teamMaterials[team];
                }
            }
        }
    }
}
