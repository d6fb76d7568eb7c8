/*
 * Scrolls the renderer's texture diagonally by offsetSpeed per second, resetting the offset to
 * zero once it reaches 360.
 */
using UnityEngine;

public class GoalMatMover : MonoBehaviour
{
    [SerializeField]
    private float offsetSpeed;
    public GameObject goal;
    float offset;
    Material goalMaterial;

    void Start()
    {
        // Renderer.material gives this object its own material instance, so other objects sharing
        // the material do not scroll.
        goalMaterial = GetComponent<Renderer>().material;
        offset = 0;
    }

    void Update()
    {
        if (offset < 360)
        {
            offset += Time.deltaTime * offsetSpeed;
            goalMaterial.mainTextureOffset = new Vector2(offset, offset);
        }
        else
        {
            offset = 0;
        }
    }
}
