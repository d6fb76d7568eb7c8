/*
 * PC building camera that passes one split-screen player's input into a FirstPersonCamera driving
 * this transform and its camera child. It moves only while active and while the obstacle selector
 * does not block it. While active it periodically sends its pose through Network, and it returns
 * to the origin whenever the map changes.
 */
using UnityEngine;

public class BuildingCameraPC : BuildingCamera
{
    [Header("References")]
    [SerializeField] private Transform camChild;
    [SerializeField] private ObstacleSelector obstacleSelector;
    [Space]
    [Header("Settings")]
    [SerializeField] private float rotateSpeed = 60f;
    [SerializeField] private float moveSpeed = 10f;
    [SerializeField] private float moveSpeedLeftShift = 20f;
    [SerializeField] private AnimationCurve moveScriptCurve;

    private ElvizoInputManager inputManager;
    private int oldMap = -1;

    private bool oldActive;
    private float sendPosCounter;
    private FirstPersonCamera fpCam;

    /// <summary>
    /// Hides the base Start but calls it first, so network is set. SplitscreenPlayerIndex must
    /// already be set, because it selects the input source.
    /// </summary>
    protected new void Start()
    {
        base.Start();

        this.inputManager = FindObjectOfType<ElvizoInputManager>();
        this.fpCam = new FirstPersonCamera(this.camChild, this.inputManager.PlayerInputs[SplitscreenPlayerIndex], this.transform, this.moveScriptCurve);

        this.fpCam.MoveSpeed = this.moveSpeed;
        this.fpCam.RotateSpeed = this.rotateSpeed;
        this.fpCam.MoveSpeedFast = this.moveSpeedLeftShift;
    }

    /// <summary>
    /// Hides the base Update without calling it.
    /// </summary>
    protected new void Update()
    {
        if (this.oldActive != this.IsActive)
        {
            if (IsActive)
            {
                // On activation the child camera is reset to sit on the root transform, so the
                // view matches the pose being moved.
                this.camChild.localPosition = Vector3.zero;
                this.camChild.localRotation = Quaternion.identity;
            }

            oldActive = this.IsActive;
        }

        if (IsActive && !obstacleSelector.BlockBuildingCameraMovement)
        {
            this.fpCam.Update();   
        }

        if (IsActive)
        {
            sendPosCounter += Time.deltaTime;
            // Time counts only while active, so after a pause the counter resumes from its partial
            // value; the pose is sent at most once every 0.7 seconds.
            if (sendPosCounter >= 0.7f)
            {
                sendPosCounter = 0;
                // Sends the root transform's pose, not the child camera's.
                this.network.SendOwnBuildingCameraPos(transform.position, transform.rotation.eulerAngles, SplitscreenPlayerID);
            }
        }


        // oldMap starts at -1, so the first frame also resets the position unless CurrentMap is
        // -1.
        if (ServerInfo.CurrentMap != oldMap)
        {
            this.oldMap = ServerInfo.CurrentMap;
            transform.position = Vector3.zero;
        }
    }

    public override void FlyTo(Vector3 worldPosition)
    {
        this.fpCam.FlyTo(worldPosition);
    }
}
