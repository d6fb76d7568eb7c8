/*
 * Shakes cameras by spawning a helper GameObject per camera Transform. The helper jitters that
 * camera's local position until a timer runs out, then restores the position and destroys itself.
 * Shake is the entry point. Two static lists, kept at matching indices, record which cameras are
 * mid-shake, so another call for the same camera is ignored until the first shake ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    public float shakeDuration;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    static List<CameraShake> currentShakes = new List<CameraShake>();
    static List<int> currentShakeInstanceIDs = new List<int>();

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            // Each frame picks a fresh random point within shakeAmount of the rest position rather
            // than adding to last frame's offset.
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // The duration drains at decreaseFactor seconds per second, so 0.5 with a factor of 2
            // lasts about 0.25 s.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;

            // Removes this camera's entry from both lists at the same index so a later Shake call
            // can start a new shake.
            for (int i = 0; i < currentShakeInstanceIDs.Count; i++)
            {
                if (currentShakeInstanceIDs[i] == camTransform.GetInstanceID())
                {
                    currentShakeInstanceIDs.RemoveAt(i);
                    currentShakes.RemoveAt(i);
                    break;
                }
            }

            Destroy(gameObject);
        }
    }

    public static void Shake(List<Transform> cams, float duration, float strength, float decrease)
    {

        for (int i = 0; i < cams.Count; i++)
        {
            if (!currentShakeInstanceIDs.Contains(cams[i].GetInstanceID()))
            {
                GameObject tmpShake = new GameObject("Camera shake");

                CameraShake tmpShakeScript = tmpShake.AddComponent<CameraShake>();
                tmpShakeScript.camTransform = cams[i];
                tmpShakeScript.shakeDuration = duration;
                tmpShakeScript.shakeAmount = strength;
                tmpShakeScript.decreaseFactor = decrease;

                // AddComponent already ran Awake and OnEnable while camTransform pointed at the
                // helper's own Transform, so the rest position is captured again from the real
                // camera.
                tmpShakeScript.originalPos = tmpShakeScript.camTransform.localPosition;

                currentShakes.Add(tmpShakeScript);
                currentShakeInstanceIDs.Add(cams[i].GetInstanceID());
            }
        }
    }
}
