using UnityEngine;

/// <summary>
/// Ball for a dropped horn, carrying only the horn id.
/// </summary>
public class LootapparatBallHorn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int HornID { get; set; }
}
