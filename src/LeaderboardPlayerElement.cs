/*
 * One row of the race leaderboard: it shows a player's name and skin cube, passes clicks on the
 * name to the owning RaceLeaderboard, and plays two independent one-shot animations from Update.
 * Slide sweeps a marker from the left anchor to the right anchor, with a material for checkpoint
 * or goal, and SkillUseAnimation pops a skill icon by scale. Each animation runs on its own 0-to-1
 * progress value and hides its object when that value reaches 1. PlayerID and RaceLeaderboard must
 * be set before Start and before any click.
 */
using TMPro;
using UnityEngine;

public class LeaderboardPlayerElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private TextMeshPro textMeshPlayername;
    [SerializeField]
    private MeshRenderer meshRendererCube;
    [SerializeField]
    private ElvizoMenuButton button;

    [Space]
    [Header("Slider")]
    [SerializeField]
    private GameObject sliderObject;
    [SerializeField]
    private Transform sliderLeftPos;
    [SerializeField]
    private Transform sliderRightPos;
    [SerializeField]
    private Material sliderMaterialCheckpoint;
    [SerializeField]
    private Material sliderMaterialGoal;

    [SerializeField]
    private float slidingTime = 1;
    [SerializeField]
    private AnimationCurve sliderAnimCurve;

    [Space]
    [Header("Skill Anim")]
    [SerializeField]
    private GameObject skillAnimObj;
    [SerializeField]
    private Transform skillAnimTrans;
    [SerializeField]
    private SpriteRenderer skillAnimSprite;
    [SerializeField]
    private float skillAnimTime = 1;
    [SerializeField]
    private AnimationCurve skillAnimCurve;

    private MeshRenderer sliderMeshRenderer;
    private float sliderS = 0;
    private bool isSliding = false;

    private bool isSkillAnimating = false;
    private float skillAnimS = 0;

    private Network network;

    private Material playerSkin;

    public byte PlayerID { get; set; }
    public string Playername
    {
        get { return playername; }
        set
        {
            playername = value;
            textMeshPlayername.text = playername;
        }
    }

    public Material PlayerSkin
    {
        get { return playerSkin; }
        set
        {
            playerSkin = value;
            // sharedMaterial swaps the material itself rather than giving this renderer its own
            // copy.
            meshRendererCube.sharedMaterial = playerSkin;
        }
    }

    private string playername = "";

    public Transform ActualPlayerTransform { get; set; }
    public int OldCPIndex { get; set; }
    public PlayerCheckpointManager PlayerCPManager { get; set; }
    public RaceLeaderboard RaceLeaderboard { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        sliderMeshRenderer = sliderObject.GetComponentInChildren<MeshRenderer>();
        sliderObject.SetActive(false);
        network = FindObjectOfType<Network>();

        // With two or more teams the button tint comes from the player's team byte, which indexes
        // teamMaterialsTranparent; a PlayerID that Network does not know leaves the default tint.
        if (ServerInfo.AmountOfTeams >= 2)
        {
            PlayerInfo player = network.GetPlayer(PlayerID);
            if (player != null)
            {
                byte team = player.team;
                button.MaterialNormal = TeamColors.Inst.teamMaterialsTranparent[team];
            }
        }

        skillAnimObj.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isSliding)
        {
            // Progress advances by frame time divided by slidingTime, so a slidingTime of 1
            // finishes after one second; the clamp makes the last frame evaluate the curve exactly
            // at 1.
            sliderS += Time.deltaTime / slidingTime;
            sliderS = Mathf.Clamp(sliderS, 0f, 1f);

            sliderObject.transform.localPosition = Vector3.Lerp(sliderLeftPos.localPosition, sliderRightPos.localPosition, sliderAnimCurve.Evaluate(sliderS));

            if (sliderS >= 1)
            {
                isSliding = false;
                sliderObject.SetActive(false);
            }
        }

        if (isSkillAnimating)
        {
            skillAnimS += Time.deltaTime / skillAnimTime;
            skillAnimS = Mathf.Clamp(skillAnimS, 0, 1);

            float scale = skillAnimCurve.Evaluate(skillAnimS);
            skillAnimTrans.localScale = new Vector3(scale, scale, 1);

            if(skillAnimS >= 1)
            {
                isSkillAnimating = false;
                skillAnimObj.SetActive(false);
            }
        }
    }

    public void ButtonNameClick()
    {
        RaceLeaderboard.PlayerNameClicked(PlayerID);
    }

    /// <summary>
    /// Each call restarts the sweep from the left anchor, even if a sweep is already running.
    /// </summary>
    public void Slide(bool isInGoal)
    {
        isSliding = true;
        sliderObject.SetActive(true);
        sliderS = 0;
        sliderObject.transform.localPosition = sliderLeftPos.localPosition;

        sliderMeshRenderer.sharedMaterial = (isInGoal ? sliderMaterialGoal : sliderMaterialCheckpoint);
    }

    public void SkillUseAnimation(Sprite skillIcon)
    {
        isSkillAnimating = true;
        skillAnimS = 0;

        skillAnimObj.SetActive(true);
        // The icon starts at zero scale, and the curve then sets x and y together while z stays 1.
        skillAnimTrans.localScale = Vector3.zero;
        skillAnimSprite.sprite = skillIcon;
    }
}
