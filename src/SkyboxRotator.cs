using UnityEngine;

/// <summary>
/// Turns the current skybox by writing elapsed time times rotationSpeed into the material's
/// _Rotation float; at 0.3 after 100 seconds it is 30.
/// </summary>
public class SkyboxRotator : MonoBehaviour
{
    [SerializeField] private float rotationSpeed = .3f;
    void Update()
    {
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * rotationSpeed);
    }
}
