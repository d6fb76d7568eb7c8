/*
 * Gives a set of trail renderers one shared tinted material. Setting Color copies the first
 * renderer's material, sets its base colour and an emission colour scaled by 2^1.3 (about 2.46),
 * and assigns that single copy to every renderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrailWrapper : MonoBehaviour
{
    [SerializeField]
    private TrailRenderer[] trailRenderers;

    private Color color = Color.white;
    public Color Color 
    {
        get => color;
        set 
        {
            // With no renderers the colour is not stored, so the getter keeps returning the old
            // value.
            if (trailRenderers.Length == 0) 
            {
                Debug.Log("Trail renderern len was 0: " + gameObject.name);
                return;
            }
            color = value;
            Material mat = new Material(trailRenderers[0].sharedMaterial);
            mat.color = color;
            float intensity = Mathf.Pow(2f, 1.3f);
            mat.color = this.color;
            // For example, (1, 0.5, 0) gives an emission of (2.46, 1.23, 0) with alpha 1. Each
            // assignment of Color creates a new Material.
            Color finalColor = new Color(color.r * intensity, color.g * intensity, color.b * intensity);
            mat.SetColor("_EmissionColor", finalColor);
            for (int i = 0; i < trailRenderers.Length; i++)
            {
                trailRenderers[i].sharedMaterial = mat;
            }
        }
    }

    public TrailRenderer[] TrailRenderers => trailRenderers;

    void Start()
    {

    }

    void Update()
    {

    }
}
