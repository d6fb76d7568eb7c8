using UnityEngine;

/// <summary>
/// What it does:
/// 
/// Variant of the BoostingHandler in which
/// the player is centered in the trigger by countering
/// the sideways velocity and added up velocity the closer
/// towards the center the player goes
/// </summary>
public class BoostingHandlerFunnel : BoostingHandler {
    protected class TrackElementFunnel : TrackElement {
        public Vector3 lastError;
    }
    public float Kp = 30f;
    public float Kd = 15f;

    public float boostUpForce = 50f;
    private Transform transform;

    /// <summary>
    /// Hides rather than overrides the base method, so the funnel centre is stored only when called
    /// through this type.
    /// </summary>
    public new void setTrigger(CanonBoostTrigger trigger) {
        base.setTrigger(trigger);
        this.transform = trigger.transform;
    }

    protected override TrackElement createElement(Rigidbody rb) {
        TrackElementFunnel element = new TrackElementFunnel();
        element.rigidbody = rb;
        element.lastError = Vector3.zero;
        return element;
    }


    public new void Update() {
        base.Update();
        if (transform) {
            Plane p = new Plane(transform.up, transform.position);
            for (int i = 0; i < playersIn.Count; i++) {
                // Error is the vector from the player's projection onto the plane through the
                // centre to the centre, so only sideways offset is corrected.
                Vector3 e = transform.position
                     - p.ClosestPointOnPlane(playersIn[i].rigidbody.position);

                // Derivative term of a PD controller, divided by fixedDeltaTime, so this Update
                // must run on the physics step.
                Vector3 eDt = (e - ((TrackElementFunnel)playersIn[i]).lastError) / Time.fixedDeltaTime;
                ((TrackElementFunnel)playersIn[i]).lastError = e;

                // Upward push grows as the player nears the axis, capped at boostUpForce; at 0.1
                // units 1/0.01 = 100 is cut to 50.
                Vector3 boostUpForceLocal = transform.up * Mathf.Min(boostUpForce, 1f / (Mathf.Pow(e.magnitude, 2)));

                playersIn[i].rigidbody.AddForce(
                      (e * Kp + eDt * Kd + boostUpForceLocal)
                   * Time.fixedDeltaTime * 100);
            }
        }
    }
}
