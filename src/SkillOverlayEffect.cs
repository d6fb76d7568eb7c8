using UnityEngine;

/// <summary>
/// A full-view overlay on a player's GUI for a skill's effect, e.g. frost while frozen: ShowSprite
/// fades a sprite in, holds it and fades it out.
/// </summary>
public class SkillOverlayEffect : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private SpriteRenderer spriteRenderer;

    private float shownFor = 0f;
    private float duration = 0f;
    private float fadeTime = 0f;

    /// <summary>
    /// Shows sprite for duration seconds in all, fading in over the first fadeTime seconds and out
    /// over the last (fadeTime is cut to half the duration when longer). Replaces any sprite still
    /// showing.
    /// </summary>
    public void ShowSprite(Sprite sprite, float duration, float fadeTime)
    {
        this.duration = duration;
        this.fadeTime = Mathf.Min(fadeTime, duration * 0.5f);
        shownFor = 0f;

        spriteRenderer.sprite = sprite;
        spriteRenderer.enabled = true;
        setAlpha(0f);
    }

    void Update()
    {
        if (!spriteRenderer.enabled)
        {
            return;
        }

        shownFor += Time.deltaTime;
        if (shownFor >= duration)
        {
            spriteRenderer.enabled = false;
            return;
        }

        float alpha = 1f;
        if (fadeTime > 0f)
        {
            alpha = Mathf.Min(1f, Mathf.Min(shownFor / fadeTime, (duration - shownFor) / fadeTime));
        }
        setAlpha(alpha);
    }

    private void setAlpha(float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }
}
