using UnityEngine;

/// <summary>
/// What it does:
/// 
/// Simple Trigger with events for Enter and Exit
/// </summary>
public class CanonBoostTrigger : MonoBehaviour {
    public delegate void TriggerEnter(Collider c);
    public delegate void TriggerExit(Collider c);

    public event TriggerEnter triggerEnter;
    public event TriggerExit triggerExit;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Forwards raw trigger events; subscribers do their own tag filtering.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (triggerEnter != null)
            triggerEnter(other);
    }

    void OnTriggerExit(Collider other) {
        if (triggerExit != null)
            triggerExit(other);
    }
}
