using UnityEngine;

/// <summary>
/// Sensor at the bottom of the machine that reports when a dropped ball arrives.
/// </summary>
public class LootaparatBallTrigger : MonoBehaviour
{
    [SerializeField] private MainMenuLootapparat mainMenuLootapparat;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only loot balls count; other colliders are ignored.
        if (other.GetComponent<LootapparatBallHorn>() != null || other.GetComponent<LootapparatBallSkin>() != null)
        {
            mainMenuLootapparat.BallIsAtBottom();
        }
    }
}
