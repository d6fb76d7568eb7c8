/*
 * Makes the goal glow and spawn an explosion when a player enters its trigger, and records the
 * goal as reached for the local player during the GAME state. The glow is a curve over 0 to 1,
 * played across materialGlowCurveTime seconds on shared materials, each with its own property name
 * at the same index as its renderer.
 */
using UnityEngine;

public class GoalTrigger : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] meshRenderers;
    [SerializeField]
    private string[] glowStrengthVectorIdentifiers;
    [SerializeField]
    private float materialGlowCurveTime = 2f;
    [SerializeField]
    private AnimationCurve materialGlowCurve;
    [SerializeField]
    private Checkpoint checkpointLogic;

    private Network network;

    private Material[] goalMaterials;

    public bool IsVisible
    {
        get
        {
            return isMeshVisible;
        }
        set
        {
            isMeshVisible = value;
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].enabled = isMeshVisible;
            }
        }
    }

    private bool isMeshVisible = true;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();

        goalMaterials = new Material[meshRenderers.Length];
        for(int i = 0; i < goalMaterials.Length; i++)
        {
            // These are shared materials, so glow changes reach every renderer that uses them.
            goalMaterials[i] = meshRenderers[i].sharedMaterial;
        }

        for (int i = 0; i < goalMaterials.Length; i++)
        {
            goalMaterials[i].SetFloat(glowStrengthVectorIdentifiers[i], materialGlowCurve.Evaluate(0));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (materialGlowAnimating)
        {
            // With a 2 s curve time, s advances 0.5 per second; the frame that reaches 1 applies
            // the curve's last value, and the material keeps that value after the animation stops.
            materialGlowS += Time.deltaTime / materialGlowCurveTime;
            for (int i = 0; i < goalMaterials.Length; i++)
            {
                goalMaterials[i].SetFloat(glowStrengthVectorIdentifiers[i], materialGlowCurve.Evaluate(materialGlowS));
            }
            if (materialGlowS >= 1)
            {
                materialGlowAnimating = false;
                materialGlowS = 0;
            }
        }

        if(Input.GetKeyDown(KeyCode.U))
        {
            materialGlowAnimating = true;
            materialGlowS = 0;
        }
    }

    private float materialGlowS = 0;
    private bool materialGlowAnimating = false;

    private void OnTriggerEnter(Collider other)
    {
        // Only the local player, and only in the GAME state, counts as reaching the goal.
        if (other.tag == "Player" && network.State == GameState.GAME)
        {
            WeeklyChallengeManager challengeManager = FindObjectOfType<WeeklyChallengeManager>();
            if (challengeManager != null)
            {
                challengeManager.PlayerTouchedGoalCollider();
            }

            other.GetComponent<PlayerCheckpointManager>().setCheckpointReached(checkpointLogic);
        }

        // Any player, local or other, triggers the glow and explosion, provided it carries both
        // components.
        if (other.tag == "Player" || other.tag == "OtherPlayer")
        {
            GoalExplodeAnimation exp = other.GetComponent<GoalExplodeAnimation>();
            PlayerCheckpointManager checkpointManager = other.GetComponent<PlayerCheckpointManager>();
            if (exp != null && checkpointManager != null)
            {
                materialGlowS = 0;
                materialGlowAnimating = true;

                exp.InitiateAnimation();
            }
        }
    }
}
