/*
 * Shows one kill-feed entry with a player name, an event icon and a text colour. It slides in from
 * posRight to posLeft on Start, slides back out and destroys itself on Disappear.
 */
using UnityEngine;

public class KillEventElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TMPro.TextMeshPro textPlayername;
    [SerializeField] private SpriteRenderer spriteEvent;
    [SerializeField] private ElvizoAnim pivotParent;
    [SerializeField] private Transform posLeft;
    [SerializeField] private Transform posRight;

    private KillEventType eventType;

    private void Start()
    {
        // Puts the pivot at the right point right away. The animation target then moves from right
        // to left, so the entry slides in.
        pivotParent.transform.localPosition = posRight.localPosition;
        pivotParent.LocalPosition = posRight.localPosition;
        pivotParent.LocalPosition = posLeft.localPosition;
    }
    private void Update()
    {
    }

    public void Disappear()
    {
        pivotParent.LocalPosition = posRight.localPosition;
        // Destruction waits for the mover's MoveTime plus 0.1 s. For example, a MoveTime of 0.5
        // gives 0.6 s.
        Destroy(gameObject, pivotParent.GetComponent<ElvizoAnimMover>().MoveTime + 0.1f);
    }

    public string Playername { get { return textPlayername.text; } set { textPlayername.text = value; } }
    /// <summary>
    /// Setting the type also swaps the icon sprite through ToIconSprite.
    /// </summary>
    public KillEventType EventType { get { return eventType; } set { eventType = value; spriteEvent.sprite = eventType.ToIconSprite(); } }
    public float Lifetime { get; set; }
    private Color fontColor = Color.white;
    public Color FontColor { get { return fontColor; } set { fontColor = value; textPlayername.color = fontColor; } }
}
