/*
 * Bobbing hint arrow for a scroll view. It switches its animation target between the top and
 * bottom points every half second until the watched scroll view moves past its first element, then
 * heads for the disappear point and destroys itself a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopScrollArrow : MonoBehaviour
{
    [SerializeField] private Transform topPos;
    [SerializeField] private Transform downPos;
    [SerializeField] private Transform disappearPos;
    [SerializeField] private ElvizoMenuScrollview scrollViewListen;

    private bool isTop = true;

    private ElvizoAnim selfAnim;

    private bool isShown = true;

    private float waitTime;

    void Start()
    {
        selfAnim = GetComponent<ElvizoAnim>();
        transform.position = topPos.position;
        selfAnim.Position = topPos.position;
        // Heads down first; each flip toggles isTop, and isTop true sends the arrow down while
        // false sends it up.
        selfAnim.Position = downPos.position;
        waitTime = 0.5f;
    }

    void Update()
    {
        if (isShown)
        {
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                if (waitTime <= 0)
                {
                    isTop = !isTop;
                    waitTime = 0.5f;
                    if (isTop) selfAnim.Position = downPos.position;
                    else       selfAnim.Position = topPos.position;
                }
            }
            if (scrollViewListen.CurrentScrollIndex > 0)
            {
                selfAnim.Position = disappearPos.position;
                Destroy(gameObject, 1f);
                // Stops all further updates while the destruction is pending.
                isShown = false;
            }
        }
    }
}
