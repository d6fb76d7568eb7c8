/*
 * Base class for a player skill that has charges, a cooldown and a refill timer, all shown on the
 * owner's SkillMeter. Awake finds the scene managers and subscribes to game state changes. Start
 * runs its setup once: it resolves the owning player and, only for a local splitscreen player,
 * wires up the meter and the goal event. During GAME, Update polls the skill button and calls the
 * overridable executeSkillSelf; on success, forceCooldown spends a charge and starts the refill.
 * Subclasses broadcast effects with SendPassthroughData and react to them in
 * ReceivePassthroughData.
 */
using UnityEngine;
using UnityEngine.Pool;

public class Skill : MonoBehaviour
{
    [SerializeField] private Sprite icon;
    [SerializeField] protected float cooldown;
    [SerializeField] protected int numCharges = 1;
    [SerializeField] protected float refillSpeed = 100f;
    public bool SingleShot { get; private set; }
    protected Network network;

    protected byte skillID;
    public byte SkillID
    {
        get { return skillID; }
        set { skillID = value; }
    }
    protected byte playerID;
    public byte PlayerID
    {
        get { return playerID; }
        set { playerID = value; }
    }

    protected SkillMeter skillMeter;
    protected ElvizoInputManager inputManager;
    protected PlayersManager playersManager;
    protected RaceLeaderboard raceLeaderboard;
    protected SplitscreenManager splitscreenManager;

    protected PlayerMovement playerMovement;

    /// <summary>
    /// Stays -1 unless Start finds PlayerID among the local splitscreen players; isSelfPlayer tests
    /// only this field, so it gates all meter and input work.
    /// </summary>
    private int owningPlayerSplitscreenIndex = -1;

    private float cooldownTimer = -1f;
    /// <summary>
    /// Index of the highest available charge, so -1 means none are left; Reset sets it to
    /// numCharges - 1, for example 2 when there are 3 charges.
    /// </summary>
    protected int currentCharge;
    private float refillProgress = -1f;
    protected bool isUsing;

    private bool started;

    protected void Awake()
    {
        inputManager = FindObjectOfType<ElvizoInputManager>();
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        playersManager = FindObjectOfType<PlayersManager>();
        raceLeaderboard = FindObjectOfType<RaceLeaderboard>();
    }
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.TRANSITION_TO_START)
        {
            Reset();
            if (isSelfPlayer())
                skillMeter.Show();
            if (playerMovement == null)
                playerMovement = splitscreenManager.GetPlayer(PlayerID);
        }
        else if (newState == GameState.PRE_GAME)
        {
            if (isSelfPlayer())
                skillMeter.Hide();
        }
    }
    public void ActivateFromSkillBox()
    {
        // A skill from a skill box gets one charge and no refill, and it hides the meter once
        // used; Start and then Reset wire up a component added at runtime immediately.
        SingleShot = true;
        Start();
        Reset();
        if (isSelfPlayer())
            skillMeter.Show();
    }
    protected void Start()
    {
        if (!started)
        {
            started = true;
            if (playerMovement == null && Network.OwnID != 255)
                playerMovement = splitscreenManager.GetPlayer(PlayerID);
            //splitscreen setup
            owningPlayerSplitscreenIndex = splitscreenManager.GetIndexFromID(PlayerID);
            if (isSelfPlayer())
            {
                GUIIngame ingameGUI = splitscreenManager.GetPlayerGUI(PlayerID);
                skillMeter = ingameGUI.GetComponentInChildren<SkillMeter>();
                if (icon != null)
                    skillMeter.setSprite(icon);
                skillMeter.setCooldown(cooldown);
                splitscreenManager.GetPlayerByIndex(owningPlayerSplitscreenIndex).GetComponent<PlayerCheckpointManager>().GoalReached += GoalEvent;
            }
        }
    }
    public virtual void GoalEvent(byte playerID)
    {
        Debug.Log("Parent goal event");
        if (isSelfPlayer())
            skillMeter.Hide();
    }
    public void Reset()
    {
        // Calls Start while no meter has been found yet; for remote players skillMeter stays null,
        // so Start is entered again, but the started flag makes it do nothing.
        if (!skillMeter)
            Start();
        int numberOfCharges = SingleShot ? 1 : numCharges;
        currentCharge = numberOfCharges - 1;
        isUsing = false;
        refillProgress = -1f;
        if (isSelfPlayer())
            skillMeter.setNumCharges(numberOfCharges);
    }
    protected void Update()
    {
        //executed by players own instance
        if (isSelfPlayer() && network.State == GameState.GAME)
        {
            //cooldown
            if (cooldownTimer >= 0f)
            {
                cooldownTimer -= Time.deltaTime;
                if (cooldownTimer <= 0f)
                    cooldownTimer = -1f;
            }
            //usage
            else if (inputManager.PlayerInputs[owningPlayerSplitscreenIndex].GetSkillButtonDown()
                && !playerMovement.IsConstrained
                && currentCharge >= 0 && executeSkillSelf())
            {
                // executeSkillSelf is evaluated last, so it is reached only after a button press
                // by an unconstrained player with a charge left; when it returns false, the charge
                // is kept.
                forceCooldown();
            }
            //refill
            if (!SingleShot && refillProgress >= 0f)
            {
                // refillSpeed is a percentage per second: at the default of 100 a charge refills
                // in 1 second, and at 50 it takes 2 seconds.
                refillProgress += (refillSpeed / 100) * Time.deltaTime;
                skillMeter.refillPartial(currentCharge + 1, refillProgress);
                if (refillProgress >= 1f)
                {
                    currentCharge++;
                    skillMeter.refill(currentCharge);
                    // Refilling continues until the top index numCharges - 1 is reached; with 3
                    // charges it goes on while currentCharge is below 2.
                    if (currentCharge < numCharges - 1)
                        refillProgress = 0f;
                    else
                        refillProgress = -1f;
                }
            }
        }
    }
    protected void forceCooldown()
    {
        skillMeter.useCharge(currentCharge);
        currentCharge--;
        cooldownTimer = cooldown;
        // A new refill starts only if none is already running, so a partly refilled charge keeps
        // its progress.
        if (refillProgress < 0f)
            refillProgress = 0f;
        if (SingleShot)
            skillMeter.Hide();
    }
    protected virtual bool executeSkillSelf()
    {
        return true;
    }

    protected virtual void playRaceLeaderboardAnimation()
    {
        raceLeaderboard.PlayerUsesSkill(PlayerID, icon);
    }

    public void SendPassthroughData(byte[] data)
    {
        network.SendSkillPassthroughData(skillID, playerID, (byte)(SingleShot ? 1 : 0), data);
    }
    public virtual void ReceivePassthroughData(byte[] data) { }
    public bool isSelfPlayer()
    {
        return owningPlayerSplitscreenIndex >= 0;
    }
}
