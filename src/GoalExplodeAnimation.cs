using UnityEngine;

/// <summary>
/// Spawns a particle burst tinted with this player's die colour.
/// </summary>
public class GoalExplodeAnimation : MonoBehaviour
{

    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabExplodeParticles;

    private PlayerDieDetector playerDieDetector;
    // Start is called before the first frame update
    void Start()
    {
        playerDieDetector = GetComponent<PlayerDieDetector>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitiateAnimation()
    {
        GameObject ps = Instantiate(prefabExplodeParticles);
        var main = ps.GetComponent<ParticleSystem>().main;
        main.startColor = playerDieDetector.DieColor;
        ps.transform.position = transform.position;

        // Particle objects are destroyed after 15 s.
        Destroy(ps, 15f);
    }
}
