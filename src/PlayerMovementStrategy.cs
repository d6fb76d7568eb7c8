/*
 * Base movement strategy: references are assigned from outside through the properties, and every
 * virtual hook does nothing here until a subclass overrides it.
 */
using UnityEngine;

/// <summary>
/// Diese Klasse beschreibt den Alogrithmus für die Bewegung.
/// </summary>
public class PlayerMovementStrategy
{
    public Rigidbody rig { get; set; }
    public BoxCollider cubeBoxColl { get; set; }
    public PlayerGroundDetector groundDetector { get; set; }
    public ElvizoInputMapping input { get; set; }
	public Network network { get; set; }
	public byte SplitscreenID { get; set; }
	public IPlayerMovement playerMovement { get; set; }
	public WallStickSoundDetector wallStickSoundDetector { get; set; }
	public ChatManager chatManager { get; set; }
	public int CameraMode { get; set; }

	public virtual void Activate() { }
    public virtual void Update() { }
    public virtual void FixedUpdate() { }
	public virtual void StopMovement() { }
	public virtual void End() { }
    public virtual void CameraTurnTrigger(int turnDegreeIndex) { }
    /// <summary>
    /// By default any obstacle may affect the player; overrides can refuse, as the pipe strategy
    /// does for null and for non-pipe obstacles.
    /// </summary>
    public virtual bool AllowExternalInfluence(Obstacle obstacle)
    {
        return true;
    }
    public virtual void SetFloatTurnDegree(float turnDegree) { }
    public virtual void ReloadInputSettings() { }
}
