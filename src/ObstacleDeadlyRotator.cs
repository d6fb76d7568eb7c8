using UnityEngine;

public class ObstacleDeadlyRotator : Obstacle {

    // references
    [Space]
    [Header("References")]
    [SerializeField] private Transform turnTrans = null;
    [SerializeField] private Transform[] turnTransAdditionals = null;

    //settings
    [Header("Settings")]
    [SerializeField] private float turnSpeed = 1;

    // Start is called before the first frame update
    protected void Start() {
        base.Start();
    }

    // Update is called once per frame
    protected void Update() {
        base.Update();
    }


    private void LateUpdate() {
        // The angle comes from the shared SyncCounter rather than accumulated time, so every
        // client shows the same rotation. turnSpeed is degrees per counter unit.
        float z = SyncCounter * turnSpeed % 360f;
        turnTrans.localRotation = Quaternion.Euler(0f, 0f, z);
        // Extra transforms get the same angle so they spin in lockstep with turnTrans.
        for (int i = 0; i < turnTransAdditionals.Length; i++) {
            turnTransAdditionals[i].localRotation = Quaternion.Euler(0f, 0f, z);
        }
    }


    
}
