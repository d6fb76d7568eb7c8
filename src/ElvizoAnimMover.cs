/*
 * Animates position, rotation and scale changes over time instead of applying them at once. Each
 * Set method records the current value from the shared handler as the start, stores the target and
 * resets a progress value. Update then advances progress by deltaTime divided by the duration,
 * maps it through a speed curve and interpolates; when progress reaches 1 it writes the exact
 * target. Moves can also bow sideways along a randomly chosen offset curve, while visibility is
 * passed on unchanged.
 */
using UnityEngine;

public class ElvizoAnimMover : GenAnim
{
    [SerializeField] private float moveTime = 1f;
    [SerializeField] private float rotateTime = 1f;
    [SerializeField] private float scaleTime = 1f;
    
    /// <summary>
    /// Curves are evaluated with progress from 0 to 1. The speed curves give the interpolation
    /// factor, and the offset curves give a sideways distance along moveSideVec.
    /// </summary>
    [SerializeField] private AnimationCurve animCurveMoveSpeed;
    [SerializeField] private AnimationCurve[] animCurveMoveOffsets;
    [SerializeField] private AnimationCurve animCurveRotateSpeed;
    [SerializeField] private AnimationCurve animCurveScaleSpeed;
    
    private bool isMoving = false;
    private bool isMovingLocal = false;
    /// <summary>
    /// A value of -1 means no offset curve is applied to the current move.
    /// </summary>
    private int animCurveOffsetIndex = -1;
    private Vector3 moveSideVec = Vector3.zero;
    private Vector3 moveStart = Vector3.zero;
    private float sMove = 0f;

    private bool isRotating = false;
    private bool isRotatingLocal = false;
    private Quaternion rotateStart = Quaternion.identity;
    private Quaternion rotateDest = Quaternion.identity;
    private float sRotate = 0f;
    
    private bool isScaling = false;
    private Vector3 scaleStart = new Vector3(1, 1, 1);
    private Vector3 scaleDest = new Vector3(1, 1, 1);
    private float sScale = 0f;

    public override bool ImplPosition => true;

    public override bool ImplRotation => true;

    public override bool ImplScale => true;

    public override bool ImplVisible => true;

    public float MoveTime { get => moveTime; set => moveTime = value; }
    
    public float RotateTime { get => rotateTime; set => rotateTime = value; }
    
    public float ScaleTime { get => scaleTime; set => scaleTime = value; }

    /// <summary>
    /// moveStart, moveDest and sMove are shared by world and local moves, so starting either kind
    /// restarts the same progress value.
    /// </summary>
    private Vector3 moveDest = Vector3.zero;


    public override void SetLocalPosition(Vector3 position)
    {
        moveStart = AnimElemHandler.LocalPosition;
        moveDest = position;
        isMovingLocal = true;
        sMove = 0f;
        
        // The sideways direction is the move direction turned a quarter turn in the XY plane: a
        // move along +X gives (0, -1, 0). A zero-length move gives a zero vector, so that move has
        // no bow.
        moveSideVec = new Vector3((moveDest - moveStart).normalized.y, -(moveDest - moveStart).normalized.x, 0f);
        
        // A new offset curve is picked at random for each move, so repeated moves to the same
        // target can bow differently.
        if(animCurveMoveOffsets.Length != 0)
            animCurveOffsetIndex = Random.Range(0, animCurveMoveOffsets.Length);
        else
            animCurveOffsetIndex = -1;
    }

    public override void SetLocalRotation(Vector3 rotation)
    {
        rotateStart = Quaternion.Euler(AnimElemHandler.LocalRotation);
        rotateDest = Quaternion.Euler(rotation);
        isRotatingLocal = true;
        sRotate = 0f;
    }

    public override void SetPosition(Vector3 position)
    {
        moveStart = AnimElemHandler.Position;
        moveDest = position;
        isMoving = true;
        sMove = 0f;
        
        moveSideVec = new Vector3((moveDest - moveStart).normalized.y, -(moveDest - moveStart).normalized.x, 0f);

        if(animCurveMoveOffsets.Length != 0)
            animCurveOffsetIndex = Random.Range(0, animCurveMoveOffsets.Length);
        else
            animCurveOffsetIndex = -1;
    }

    public override void SetRotation(Vector3 rotation)
    {
        rotateStart = Quaternion.Euler(AnimElemHandler.Rotation);
        rotateDest = Quaternion.Euler(rotation);
        isRotating = true;
        sRotate = 0f;
    }

    public override void SetScale(Vector3 scale)
    {
        isScaling = true;
        scaleStart = AnimElemHandler.Scale;
        scaleDest = scale;
        sScale = 0f;
    }
    
    /// <summary>
    /// Visibility is not animated; it is forwarded to the handler at once.
    /// </summary>
    public override void SetVisible(bool visible)
    {
        AnimElemHandler.Visible = visible;
    }

    void Update()
    {
        if (isMoving)
        {
            // Progress grows by the fraction of moveTime that has elapsed. With moveTime 0.5 at 60
            // frames per second, each frame adds about 0.033, so the move takes about 30 frames.
            sMove += Time.deltaTime / moveTime;
            if (sMove >= 1f)
            {
                isMoving = false;
                sMove = 0f;
                
                // The final frame writes the target itself, so the end result does not depend on
                // the speed curve ending at 1 or the offset curve ending at 0.
                AnimElemHandler.Position = moveDest;
            }
            else
            {
                float s = animCurveMoveSpeed.Evaluate(sMove);
                
                // The offset curve is evaluated with the raw progress sMove, while the
                // straight-line part uses the eased factor s.
                AnimElemHandler.Position = Vector3.Lerp(moveStart, moveDest, s) + (animCurveOffsetIndex != -1 ? moveSideVec * animCurveMoveOffsets[animCurveOffsetIndex].Evaluate(sMove) : Vector3.zero);
            }
        }

        if (isMovingLocal)
        {
            sMove += Time.deltaTime / moveTime;
            if (sMove >= 1f)
            {
                isMovingLocal = false;
                sMove = 0f;
                
                AnimElemHandler.LocalPosition = moveDest;
            }
            else
            {
                float s = animCurveMoveSpeed.Evaluate(sMove);
                
                AnimElemHandler.LocalPosition = Vector3.Lerp(moveStart, moveDest, s) + (animCurveOffsetIndex != -1 ? moveSideVec * animCurveMoveOffsets[animCurveOffsetIndex].Evaluate(sMove) : Vector3.zero);
            }
        }

        if (isRotating)
        {
            sRotate += Time.deltaTime / rotateTime;
            if (sRotate >= 1f)
            {
                isRotating = false;
                sRotate = 0f;
                
                AnimElemHandler.Rotation = rotateDest.eulerAngles;
            }
            else
            {
                float s = animCurveRotateSpeed.Evaluate(sRotate);
                
                // Rotations are blended as quaternions and converted back to Euler angles for the
                // handler.
                AnimElemHandler.Rotation = Quaternion.Lerp(rotateStart, rotateDest, s).eulerAngles;
            }
        }
        
        if (isRotatingLocal)
        {
            sRotate += Time.deltaTime / rotateTime;
            if (sRotate >= 1f)
            {
                isRotatingLocal = false;
                sRotate = 0f;
                
                AnimElemHandler.LocalRotation = rotateDest.eulerAngles;
            }
            else
            {
                float s = animCurveRotateSpeed.Evaluate(sRotate);
                
                AnimElemHandler.LocalRotation = Quaternion.Lerp(rotateStart, rotateDest, s).eulerAngles;
            }
        }

        if (isScaling)
        {
            // Scale has its own progress value and duration, so it can run alongside a move or a
            // rotation.
            sScale += Time.deltaTime / scaleTime;
            if (sScale >= 1f)
            {
                isScaling = false;
                sScale = 0f;
                
                AnimElemHandler.Scale = scaleDest;
            }
            else
            {
                float s = animCurveScaleSpeed.Evaluate(sScale);
                
                AnimElemHandler.Scale = Vector3.Lerp(scaleStart, scaleDest, s);
            }
        }
    }
}
