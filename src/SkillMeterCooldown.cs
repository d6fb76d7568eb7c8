/*
 * Animates a cooldown overlay by stepping through eight frames cut from the overlay's texture,
 * while showing the whole seconds left. Setting SpriteRenderer slices the frames, so it must
 * happen before StartCooldown or a Cooldown change, and setting Cooldown cancels any running
 * countdown. Update, called each frame by its owner, counts down and advances a frame every
 * cooldown/8 seconds, ending the cooldown at zero.
 */
using UnityEngine;
using TMPro;

public class SkillMeterCooldown
{
    private static int spriteCount = 8;
    private Sprite[] sprites = new Sprite[spriteCount];
    /// <summary>
    /// -1 means no countdown is running, and Update then does nothing.
    /// </summary>
    private float cooldownCounter = -1;


    // Props
    private SpriteRenderer spriteRenderer;
    private int spriteIndex;
    private float advanceStep;
    private float cooldown;


    public SpriteRenderer SpriteRenderer
    {
        get
        {
            return spriteRenderer;
        }
        set
        {
            spriteRenderer = value;

            for (int i = 0; i < spriteCount; i++)
            {
                // Frames are 128-pixel square cells side by side from x = 0, so the texture must
                // hold eight of them in a row.
                sprites[i] = Sprite.Create(spriteRenderer.sprite.texture, new Rect(i * 128f, 0f, 128f, 128f), new Vector2(0f, 0.5f), 128f);
            }
        }
    }

    public TextMeshPro CooldownCounterText { get; set; }
    
    public float Cooldown
    {
        get
        {
            return cooldown;
        }
        set
        {
            EndCooldown();
            cooldown = value;
            // For example, a cooldown of 4 advances one frame every 0.5 s.
            advanceStep = cooldown / spriteCount;
        }
    }

    public void Update()
    {
        if (cooldownCounter >= 0)
        {
            int ceilCooldownCounterOld = (int) cooldownCounter;


            cooldownCounter -= Time.deltaTime;

            if (cooldownCounter <= 0)
            {
                cooldownCounter = -1;
                EndCooldown();
                return;
            }

            


            // spriteIndex never exceeds 7, because the threshold for index 8 is zero, which the
            // early return above already handles.
            if (cooldownCounter < cooldown - (spriteIndex + 1) * advanceStep)
            {
                spriteIndex += 1;
                // Cooldowns under 8 s switch frames as soon as a step passes. Longer ones switch
                // only on the whole-second tick below, to the latest index reached.
                if (cooldown < spriteCount)
                {
                    spriteRenderer.sprite = sprites[spriteIndex];
                }
            }

            int ceilCooldownCounter = (int) cooldownCounter;
            if (ceilCooldownCounter < ceilCooldownCounterOld)
            {
                if (cooldown >= spriteCount)
                {
                    spriteRenderer.sprite = sprites[spriteIndex];
                }
                // The shown value is the remaining time rounded up. For example, going from 3.01
                // to 2.97 truncates to 2 and displays 3.
                ceilCooldownCounter += 1;
                CooldownCounterText.SetText(ceilCooldownCounter + "", true);
            }
        }
    }

    public void StartCooldown()
    {
        spriteRenderer.enabled = true;

        spriteRenderer.sprite = sprites[0];
        spriteIndex = 0;

        cooldownCounter = cooldown;

        CooldownCounterText.enabled = true;
        // The starting text truncates, so a cooldown of 4.5 first shows 4.
        CooldownCounterText.SetText(((int) cooldown) + "", true);
    }

    public void EndCooldown()
    {
        // Shared by the timeout, a new Cooldown value and start-up, and it hides both the overlay
        // and the counter.
        cooldownCounter = -1;
        spriteRenderer.enabled = false;
        CooldownCounterText.enabled = false;
    }
}
