/*
 * Infers a death from a sudden teleport: during GAME or HIGHTLIGHTS, a move of more than
 * distanceJumpThresh in one frame that lands within maxDistanceToCheckpoint of a checkpoint reset
 * pose plays a sound and a colored particle burst at the position before the move. It serves the
 * local PlayerMovement, a remote OtherPlayer or a HighlightsPlayer, with the burst color taken
 * from the player's skin at PRE_GAME. A fifth of a second after the burst it removes the youngest
 * trail particles.
 */
using UnityEngine;

public class PlayerDieDetector : MonoBehaviour
{
    [SerializeField]
    [Header("Parameters")]
    private float distanceJumpThresh = 1.0f;

    [SerializeField]
    private float maxDistanceToCheckpoint = 3f;

    [Space]
    [SerializeField]
    [Header("Prefabs")]
    private GameObject particlesDie;

    private Vector3 oldPosition = Vector3.zero;

    private MapsManager mapsManager;
    private Network network;
    private OtherPlayer otherPlayer;
    private PlayerMovement playerMovment;
    private HighlightsPlayer highlightsPlayer;

    private Color dieColor = Color.white;

    private float clearParticlesIn = 0;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        mapsManager = FindObjectOfType<MapsManager>();

        otherPlayer = GetComponent<OtherPlayer>();
        playerMovment = GetComponent<PlayerMovement>();
        highlightsPlayer = GetComponent<HighlightsPlayer>();

        if(otherPlayer == null && playerMovment == null && highlightsPlayer == null)
        {
            Debug.LogError("Both OtherPlayerm, HighlightsPlayer and PlayerMovement were null. Own name: " + gameObject.name);
        }

        if (highlightsPlayer != null)
        {
            dieColor = highlightsPlayer.MainColor;
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // The die color is fixed at PRE_GAME: a catalog skin's color, otherwise the stored custom
        // skin color; alpha is forced to 1 so the burst is opaque.
        if(newState == GameState.PRE_GAME)
        {
            if (otherPlayer)
            {
                if(network.GetPlayer(otherPlayer.PlayerID) != null)
                {
                    if(network.GetPlayer(otherPlayer.PlayerID).skin >= 0)
                    {
                        dieColor = Skins.Inst.skins[network.GetPlayer(otherPlayer.PlayerID).skin].skinColor;
                    }
                    else
                    {
                        dieColor = network.GetPlayer(otherPlayer.PlayerID).customSkinMainColor;
                    }
                }
                else
                {
                    Debug.Log("Network.getPlayer() returned null");
                }
            }
            else if (playerMovment)
            {
                if (network.GetPlayer(playerMovment.SplitscreenID) != null)
                {
                    if (network.GetPlayer(playerMovment.SplitscreenID).skin >= 0)
                    {
                        dieColor = Skins.Inst.skins[network.GetPlayer(playerMovment.SplitscreenID).skin].skinColor;
                    }
                    else
                    {
                        dieColor = playerMovment.CustomSkinMainColor;
                    }
                }
                else
                {
                    Debug.Log("Network.getPlayer() returned null");
                }
            }
            else if(highlightsPlayer != null)
            {
                dieColor = highlightsPlayer.MainColor;
            }
            dieColor.a = 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 currentPos = transform.position;
        if(otherPlayer != null)
        {
            // Remote players use their latest network target instead of the smoothed transform, so
            // a respawn is seen in the frame its update arrives.
            currentPos = otherPlayer.Position;
        }
        if(network.State == GameState.GAME || network.State == GameState.HIGHTLIGHTS)
        {
            // A move of more than distanceJumpThresh (1 by default) in one frame counts as a
            // teleport, and as a death only if it lands within maxDistanceToCheckpoint (3) of some
            // reset pose; a 40-unit jump ending 0.5 from a reset pose qualifies.
            if ((Vector3.Distance(oldPosition, currentPos) > distanceJumpThresh) && mapsManager != null && mapsManager.Map != null)
            {
                float closestCheckpoint = float.MaxValue;

                for (int ch = 0; ch < mapsManager.Map.Checkpoints.Length; ch++)
                {
                    float checkDistance = Vector3.Distance(mapsManager.Map.Checkpoints[ch].ResetPose.position, currentPos);

                    if (checkDistance < closestCheckpoint)
                    {
                        closestCheckpoint = checkDistance;
                    }
                }

                if (closestCheckpoint < maxDistanceToCheckpoint)
                {
                    playerDie(oldPosition);
                }
            }
        }

        // Updated every frame in every state, so the distance check always compares consecutive
        // frames.
        oldPosition = currentPos;

        if(clearParticlesIn > 0)
        {
            clearParticlesIn -= Time.deltaTime;
            if (clearParticlesIn <= 0)
            {
                clearTrailParticles();
                clearParticlesIn = 0;
            }
        }
    }

    private void playerDie(Vector3 diePosition)
    {
        // Effects go at the position before the jump, where the player was last seen; the particle
        // object is destroyed after 6 seconds.
        AudioManager.Play("Player_Die", false, 1, 0, true, diePosition);

        GameObject particlesInst = Instantiate(particlesDie);
        var main = particlesInst.GetComponent<ParticleSystem>().main;
        main.startColor = dieColor;
        particlesInst.transform.position = diePosition;
        Destroy(particlesInst, 6);

        // Trail clearing waits 0.2 seconds, counted down in Update.
        clearParticlesIn = 0.2f;
    }

    public Color DieColor { get { return dieColor; } }

    private void clearTrailParticles()
    {
        ParticleSystem[] trailParticleSystems = null;
        if (otherPlayer != null)
        {
            trailParticleSystems = otherPlayer.TrailParticleSystems;
        }
        else if (playerMovment != null)
        {
            trailParticleSystems = playerMovment.TrailParticleSystems;
        }
        else
        {
            trailParticleSystems = new ParticleSystem[0];
        }
        for (int p = 0; p < trailParticleSystems.Length; p++)
        {
            ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[trailParticleSystems[p].particleCount];
            int partCount = trailParticleSystems[p].GetParticles(particleArray);
            for (int i = 0; i < partCount; i++)
            {
                // Age is startLifetime minus remainingLifetime, so this kills particles at most
                // 0.5 s old: with startLifetime 2, remaining 1.7 (age 0.3) is removed and
                // remaining 1 (age 1) kept.
                if (particleArray[i].startLifetime - 0.5f <= particleArray[i].remainingLifetime)
                {
                    particleArray[i].remainingLifetime = 0;
                }
            }
            // Writes the edited particles back; those given zero remaining life disappear.
            trailParticleSystems[p].SetParticles(particleArray, partCount);
        }
    }
}
