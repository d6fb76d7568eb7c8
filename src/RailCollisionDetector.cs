/*
 * Declares only settings and private state fields and has no methods, so the component does
 * nothing by itself at runtime. railCorrEnabled is a compile-time constant set to false.
 */
using System.Collections.Generic;
using UnityEngine;

public class RailCollisionDetector : MonoBehaviour
{
    private const bool railCorrEnabled = false;

    [SerializeField]
    private float yHeightEpsilon = 0.1f;

    [SerializeField]
    private float upVectorDotThresh = 0.5f;

    [SerializeField]
    private float timeForceCorrection = 0.05f;

    private List<Vector3> lastNormals = new List<Vector3>();
    private List<Vector3> lastWorldPoints = new List<Vector3>();
    /// <summary>
    /// Each history array is allocated with 16 slots up front.
    /// </summary>
    private Vector3[] lastVelocities = new Vector3[16];
    private Vector3[] lastAngulars = new Vector3[16];
    private Vector3[] lastPoss = new Vector3[16];

    private Vector3 correctPos = Vector3.zero;
    private Vector3 correctVel = Vector3.zero;

    private Collider lastCollider;

    private int index = 0;

    private Rigidbody rig;

    private float correctFor = 0;
    private float checkNormal = 0;
}
