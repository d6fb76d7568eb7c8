/*
 * When this component is added to a player, it spawns the red blink prefab as a child at the
 * player's origin and then removes both the prefab and itself after 0.3 seconds.
 */
using UnityEngine;

public class ExplodeBlinkingPlayer : MonoBehaviour
{
    private float blinkTime = 0.3f;
    private void Start()
    {
        GameObject blink = Instantiate(Resources.Load<GameObject>("Skills/ExplodeBlinkRed"), transform);
        blink.transform.localPosition = Vector3.zero;
        blink.transform.localRotation = Quaternion.identity;
        blink.transform.localScale = new Vector3(1, 1, 1);
        Destroy(blink, blinkTime);
        Destroy(this, blinkTime);
    }
}
