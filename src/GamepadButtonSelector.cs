/*
 * Moves a highlight object toward the attached menu button each frame. It eases position and
 * rotation toward the button, and scale toward the button's BoxCollider size. It jumps straight
 * onto the button when more than 30 units away, and parks itself at (-1000, -1000, -1000) when no
 * button is attached.
 */
using UnityEngine;

public class GamepadButtonSelector : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float lerpSpeed = 0.1f;

    private ElvizoMenuButton button;

    void Start()
    {
        
    }

    void Update()
    {
        if (AttachedButton != null)
        {
            // The blend factor is lerpSpeed times frame time, so with the default 0.1 at 60 fps
            // each frame closes about 0.17% of the remaining gap.
            transform.position = Vector3.Lerp(transform.position, AttachedButton.transform.position, lerpSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, AttachedButton.transform.rotation, lerpSpeed * Time.deltaTime);
            transform.localScale = Vector3.Lerp(transform.localScale, AttachedButton.GetComponent<BoxCollider>().size, lerpSpeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, AttachedButton.transform.position) > 30f)
            {
                transform.position = AttachedButton.transform.position;
                transform.rotation = AttachedButton.transform.rotation;
                transform.localScale = AttachedButton.GetComponent<BoxCollider>().size;
            }
        }
        else
        {
            transform.position = new Vector3(-1000f, -1000f, -1000f);
        }
    }

    public ElvizoMenuButton AttachedButton
    {
        get { return button; }
        set { button = value; }
    }
}
