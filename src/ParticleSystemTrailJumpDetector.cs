/*
 * Clears the object's trail particles and trail renderers after a sudden large change in position,
 * so no streak is drawn across the gap. Every 0.1 s the position is written into a 16-slot ring
 * buffer. If the current position is at least moveThresh from an older sample, a 0.2 s countdown
 * starts, and the clearing runs when the countdown expires. During the first samples the older
 * slots still hold Vector3.zero, so the comparison is made against the world origin.
 */
using UnityEngine;

public class ParticleSystemTrailJumpDetector : MonoBehaviour
{
    [SerializeField]
    private float moveThresh = 50;

    private ParticleSystem[] particleSystems;
    private TrailRenderer[] trailRenderers;

    private Vector3[] lastPositions = new Vector3[16];

    private int runningIndex = 0;
    private float counter = 0;

    private float clearParticlesIn = 0;

    private void Start()
    {
        
    }

    private void Update()
    {
        counter += Time.deltaTime;
        if (counter >= 0.1f)
        {
            lastPositions[runningIndex] = transform.position;
            counter = 0;
            runningIndex++;
            runningIndex %= lastPositions.Length;

            // With runningIndex 3 after the increment, the newest sample sits in slot 2 and this
            // reads slot (3 - 10 + 16) % 16 = 9. That is the sample nine steps, about 0.9 s,
            // older. Adding the length keeps the index from going negative.
            Vector3 prevPos = lastPositions[((runningIndex - 10) + lastPositions.Length) % lastPositions.Length];
            // The clearParticlesIn check stops a new detection from restarting a countdown that is
            // already running.
            if (Vector3.Distance(transform.position, prevPos) >= moveThresh && clearParticlesIn <= 0)
            {
                clearParticlesIn = 0.2f;
            }
        }

        // Clearing happens once, 0.2 s after detection; resetting to 0 first keeps the next frame
        // from entering this branch again.
        if (clearParticlesIn > 0)
        {
            clearParticlesIn -= Time.deltaTime;
            if (clearParticlesIn <= 0)
            {
                clearParticlesIn = 0;
                clearTrailParticles();
            }
        }
    }

    private void clearTrailParticles()
    {
        // References are looked up on the first clear, trying PlayerMovement, then OtherPlayer,
        // then HighlightsPlayer. The HighlightsPlayer branch fills only the trail renderers, so
        // the lookup is repeated on later clears while particleSystems is still null or empty.
        if (particleSystems == null || particleSystems.Length == 0)
        {
            if (GetComponent<PlayerMovement>() != null)
            {
                particleSystems = GetComponent<PlayerMovement>().TrailParticleSystems;
                trailRenderers = GetComponent<PlayerMovement>().TrailRenderers;
            }
            else if (GetComponent<OtherPlayer>() != null)
            {
                particleSystems = GetComponent<OtherPlayer>().TrailParticleSystems;
                trailRenderers = GetComponent<OtherPlayer>().TrailRenderers;
            }
            else if (GetComponent<HighlightsPlayer>() != null)
            {
                trailRenderers = GetComponent<HighlightsPlayer>().TrailRenderers;
            }
        }

        if (particleSystems != null)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                // Particles whose remaining lifetime is set to zero and written back are removed
                // by the particle system.
                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystems[i].particleCount];

                int count = particleSystems[i].GetParticles(particles);

                for (int x = 0; x < count; x++)
                {
                    particles[x].remainingLifetime = 0;
                }

                particleSystems[i].SetParticles(particles, count);
            }
        }

        if (trailRenderers != null)
        {
            for (int i = 0; i < trailRenderers.Length; i++)
            {
                if (trailRenderers[i] != null)
                {
                    trailRenderers[i].Clear();
                }
            }
        }
    }
}
