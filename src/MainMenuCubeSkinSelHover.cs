using UnityEngine;

/// <summary>
/// Fades an outline in while its button is hovered and out otherwise. Two values move linearly
/// toward their targets and scale the material's original emission color and alpha. Start copies
/// the shared material so these changes affect only this renderer.
/// </summary>
public class MainMenuCubeSkinSelHover : MonoBehaviour
{
    [Space]
    [Header("References")]
    [SerializeField] private ElvizoMenuButton buttonHover;
    [SerializeField] private MeshRenderer meshRendererOutline;
    private Color usualColorEmission = Color.white;
    private Color usualColor = Color.white;
    [Header("Settings")]
    [SerializeField] private float emissionSpeed = 1f;
    [SerializeField] private float emissionTarget = 3.5f;
    [SerializeField] private float alphaSpeed = 3.5f;
    [SerializeField] private float alphaTarget = 3.5f;
    private float sEmission;
    private float sAlpha;
    private Material material;
    private void Start()
    {
        // Copying first keeps other renderers that share the original material unchanged.
        material = new Material(meshRendererOutline.sharedMaterial);
        meshRendererOutline.sharedMaterial = material;
        // The emission keyword is enabled so the _EmissionColor set each frame takes effect.
        material.EnableKeyword("_EMISSION");
        usualColorEmission = material.GetColor("_EmissionColor");
        usualColor = material.color;

        // The outline starts fully transparent.
        material.color = new Color(usualColor.r, usualColor.g, usualColor.b, 0);
    }

    void Update()
    {
        if (buttonHover.IsHovered)
        {
            // MoveTowards on a vector with y = 0 steps x linearly and stops at the target: with
            // emissionSpeed 1 the value reaches 3.5 in 3.5 s.
            sEmission = Vector2.MoveTowards(new Vector2(sEmission, 0), new Vector2(emissionTarget, 0), Time.deltaTime * emissionSpeed).x;
            sAlpha = Vector2.MoveTowards(new Vector2(sAlpha, 0), new Vector2(alphaTarget, 0), Time.deltaTime * alphaSpeed).x;
        }
        else
        {
            sEmission = Vector2.MoveTowards(new Vector2(sEmission, 0), new Vector2(0, 0), Time.deltaTime * emissionSpeed).x;
            sAlpha = Vector2.MoveTowards(new Vector2(sAlpha, 0), new Vector2(0, 0), Time.deltaTime * alphaSpeed).x;
        }

        // Emission is the original color times sEmission, so channels can rise above their
        // original values.
        Color finalEmissionColor = new Color(usualColorEmission.r * sEmission, usualColorEmission.g * sEmission, usualColorEmission.b * sEmission);
        material.SetColor("_EmissionColor", finalEmissionColor);
        material.color = new Color(usualColor.r, usualColor.g, usualColor.b, sAlpha);
        
    }
}
