/*
 * On start shows either the horn or a skin mesh with a random skin material, picking the skin
 * three times out of four.
 */
using UnityEngine;

public class CubomatPreviewBowler : MonoBehaviour
{
    [SerializeField]
    private GameObject horn, skin;
    private int hosk;
    // Use this for initialization
    void Start()
    {
        horn.SetActive(false);
        skin.SetActive(false);
        // The int overload gives 0 to 3; 1, 2 and 3 pick a skin and 0 the horn.
        hosk = Random.Range(0, 4);
        if (hosk == 1 || hosk == 2 || hosk == 3)
        {
            skin.SetActive(true);
            skin.GetComponent<MeshRenderer>().sharedMaterial = Skins.Inst.skins[Random.Range(0, Skins.Inst.skins.Length)].skinMaterial;
        }
        else
        {
            horn.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
