using UnityEngine;

// Old paint shop
// (not used)
public class PaintShop : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
