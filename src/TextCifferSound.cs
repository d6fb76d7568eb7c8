/*
 * Plays the "Text_Ciffer" sound every 0.07 s for a requested number of seconds, then destroys its
 * own GameObject. Each PlaySoundFor call creates a separate GameObject carrying this component.
 */
using UnityEngine;

public class TextCifferSound : MonoBehaviour
{
    private float textCifferSoundSpacing = 0.07f;

    private float ciffersPerSecond;

    private float textCifferSoundCooldown = 0;

    private float playCifferSoundFor = 0;

    private void Start()
    {
        
    }

    private void Update()
    {
        if (playCifferSoundFor > 0)
        {
            playCifferSoundFor -= Time.deltaTime;
        
            // The cooldown starts at 0, so the first sound plays on the first frame.
            textCifferSoundCooldown -= Time.deltaTime;

            if (textCifferSoundCooldown <= 0)
            {
                textCifferSoundCooldown = textCifferSoundSpacing;

                AudioManager.Play("Text_Ciffer");
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void PlaySoundFor(float seconds)
    {
        GameObject soundObj = new GameObject("Text Ciffer Sound");
        soundObj.AddComponent<TextCifferSound>().playCifferSoundFor = seconds;
    }
}
