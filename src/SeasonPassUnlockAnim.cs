/*
 * Plays the reveal sequence for season pass rewards in front of a camera. The caller fills
 * SeasonPassDropElement, ObstacleIDDropped and Camera before Start. Start turns depth of field
 * off, shows the first drop and parents this object to the camera. Update advances animS, which
 * drives the background fade, and scaleS, which drives the size of the shown drop object, both as
 * 0–1 progress. A click through SelfPanelClick shrinks the current drop; at zero the next queued
 * drop appears and grows. Once the queue is empty the background fades out, depth of field is
 * restored and the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class SeasonPassUnlockAnim : MonoBehaviour
{
    [SerializeField]
    [Header("Settings")]
    private AnimationCurve fadeAnim;
    /// <summary>
    /// Seconds for animS to move between 0 and 1; with 1 s the fade takes one second each way.
    /// </summary>
    [SerializeField]
    private float animTime = 1f;
    [SerializeField]
    private Color destColor = Color.white;
    [SerializeField]
    private float destFocusDistance = 1f;
    /// <summary>
    /// Maps scaleS to a uniform scale applied to all six drop objects. showNextElement leaves only
    /// the object for the current drop type active.
    /// </summary>
    [SerializeField]
    private AnimationCurve curveScaleUp;
    [SerializeField]
    private float scaleUpTime = 1f;
    [SerializeField]
    private float soundUnlockDelay = 0.1f;

    [Space]
    [Header("References")]
    [SerializeField]
    private Image imageBlackFade;
    [SerializeField]
    private GameObject objectSkinDrop;
    [SerializeField]
    private GameObject objectHornDrop;
    [SerializeField]
    private GameObject objectPlayerExpDrop;
    [SerializeField]
    private GameObject objectObstacleExpDrop;
    [SerializeField]
    private GameObject objectLootboxDrop;
    [SerializeField]
    private GameObject objectEmoteDrop;
    [SerializeField]
    private ElvizoAnim textExplentation;
    [SerializeField]
    private ElvizoAnim textTitle;

    /// <summary>
    /// Starts true so the first drop grows as soon as Update runs. A click sets it false and
    /// showNextElement sets it true again.
    /// </summary>
    private bool fadingIn = true;

    /// <summary>
    /// Background fade progress from 0 to 1, clamped every frame.
    /// </summary>
    private float animS;
    /// <summary>
    /// Drop object scale progress from 0 to 1, reset to 0 for each new drop.
    /// </summary>
    private float scaleS;

    private Volume ppVolume;
    /// <summary>
    /// Depth of field found in the scene Volume. It is disabled while this sequence runs and
    /// re-enabled just before destruction.
    /// </summary>
    private DepthOfField dof;
    /// <summary>
    /// Queue of drops still to show. The head is removed as soon as it is displayed, so the count
    /// never includes the drop on screen.
    /// </summary>
    public List<SeasonPassDropElement> SeasonPassDropElement { get; set; } = new List<SeasonPassDropElement>();
    /// <summary>
    /// Obstacle ids consumed in step with the drop queue; the head is read for OBSTACLE_EXP drops.
    /// </summary>
    public List<int> ObstacleIDDropped { get; set; } = new List<int>();

    /// <summary>
    /// Source created for the latest horn drop, kept for the delayed Play call.
    /// </summary>
    private AudioSource audioSourceHorn;

    private string titleText = "";
    /// <summary>
    /// Title text.
    /// </summary>
    public string TitleText
    {
        get
        {
            return titleText;
        }
        // Writes to textTitle only when the value changes, so setting an empty string while the
        // title is still empty does nothing.
        set
        {
            string oldTitleText = titleText;
            titleText = value;
            if (oldTitleText != titleText)
            {
                textTitle.Text = titleText;
            }
        }
    }

    /// <summary>
    /// Camera the overlay attaches to. Start reads it for the canvas and the parent, so it must be
    /// set before Start runs.
    /// </summary>
    public Camera Camera
    {
        get;
        set;
    }

    private void Start()
    {
        // Uses the first Volume found. Its profile components are matched by a name containing
        // DepthOfField.
        ppVolume = FindObjectOfType<Volume>();
        for (int i = 0; i < ppVolume.profile.components.Count; i++)
        {
            Debug.Log("PP Volume name: " + ppVolume.profile.components[i].name);
            if (ppVolume.profile.components[i].name.Contains("DepthOfField"))
            {
                dof = (DepthOfField)ppVolume.profile.components[i];
                dof.active = false;
                Debug.Log("Found Dof");
            }
        }

        // The first drop is shown before reparenting. The next lines place the overlay at the
        // camera's own position and rotation so it follows the camera.
        showNextElement();

        GetComponentInChildren<Canvas>().worldCamera = Camera;
        transform.parent= Camera.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Example with a queue of two: Start shows the first, leaving one queued. A click shrinks it
    /// while animS stays at 1, then the second appears with none queued. The next click shrinks it
    /// and fades the background together, and when animS reaches zero the object is destroyed.
    /// </summary>
    void Update()
    {
        if (fadingIn)
        {
            animS += Time.deltaTime / animTime;
            scaleS += Time.deltaTime / scaleUpTime;
        }
        else
        {
            // The background fades out only when no drop is left to show.
            if (SeasonPassDropElement.Count == 0)
            {
                animS -= Time.deltaTime / animTime;
            }
            scaleS -= Time.deltaTime / scaleUpTime;

            // With an empty queue, scaleS reaching zero only calls showNextElement, which then
            // does nothing, so the fade-out alone decides when the object goes.
            if (animS <= 0f)
            {
                dof.active = true;
                Destroy(gameObject);
            }

            if (scaleS <= 0f)
            {
                showNextElement();
            }

        }

        // Clamping keeps both values in the curves' 0–1 input range and stops them overshooting
        // while a phase waits; for example, scaleS holds at 1 until a click.
        animS = Mathf.Clamp(animS, 0f, 1f);
        scaleS = Mathf.Clamp(scaleS, 0f, 1f);

        imageBlackFade.color = Color.Lerp(new Color(0, 0, 0, 0), destColor, fadeAnim.Evaluate(animS));

        objectSkinDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
        objectHornDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
        objectLootboxDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
        objectPlayerExpDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
        objectObstacleExpDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
        objectEmoteDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);

    }

    /// <summary>
    /// Does nothing on an empty queue. Otherwise it activates only the drop object matching the
    /// head's type, resets its scale, fills the object and explanation text for that type, plays
    /// the unlock sound and removes the head.
    /// </summary>
    private void showNextElement()
    {
        if (SeasonPassDropElement.Count > 0)
        {
            Debug.Log("Showing next element");
            fadingIn = true;

            objectSkinDrop.SetActive(SeasonPassDropElement[0].elementType == SeasonPassElementType.SKIN);
            objectHornDrop.SetActive(SeasonPassDropElement[0].elementType == SeasonPassElementType.HORN);
            objectPlayerExpDrop.SetActive(SeasonPassDropElement[0].elementType == SeasonPassElementType.PLAYER_EXP);
            objectObstacleExpDrop.SetActive(SeasonPassDropElement[0].elementType == SeasonPassElementType.OBSTACLE_EXP);
            objectLootboxDrop.SetActive(SeasonPassDropElement[0].elementType == SeasonPassElementType.LOOTBOX);
            objectEmoteDrop.SetActive(SeasonPassDropElement[0].elementType == SeasonPassElementType.EMOTE);

            // The new drop starts at the curve's value for 0 and grows from there as Update raises
            // scaleS.
            scaleS = 0f;
            objectSkinDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
            objectHornDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
            objectLootboxDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
            objectPlayerExpDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
            objectObstacleExpDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);
            objectEmoteDrop.transform.localScale = new Vector3(1, 1, 1) * curveScaleUp.Evaluate(scaleS);

            if (SeasonPassDropElement[0].elementType == SeasonPassElementType.SKIN)
            {
                // Skin drops prefer a SeasonPassPrevElSkin preview. Without one, the first
                // MeshRenderer under the object just gets the skin's material.
                if (objectSkinDrop.GetComponentInChildren<SeasonPassPrevElSkin>() != null)
                {
                    objectSkinDrop.GetComponentInChildren<SeasonPassPrevElSkin>().ApplyElement(SeasonPassDropElement[0], 0);
                } else
                {
                    objectSkinDrop.GetComponentInChildren<MeshRenderer>().sharedMaterial = Skins.Inst.skins[SeasonPassDropElement[0].id].skinMaterial;
                }
                textExplentation.Text = GenLanguage.Translate("Skin received");
            }
            else if (SeasonPassDropElement[0].elementType == SeasonPassElementType.HORN)
            {
                GameObject hornAudioSource = new GameObject("Audio Source Horn");
                AudioSource audioSource = hornAudioSource.AddComponent<AudioSource>();
                if (!Horns.Inst.horns[SeasonPassDropElement[0].id].copyrightDeactivated)
                {
                    audioSource.clip = Horns.Inst.horns[SeasonPassDropElement[0].id].clip;
                }
                audioSource.volume = Horns.Inst.horns[SeasonPassDropElement[0].id].volume;
                audioSource.loop = false;
                audioSourceHorn = audioSource;
                // Playback starts 1.2 s later. With a clip, the object lives for the clip length
                // plus 1.3 s (a 2 s clip is removed after 3.3 s), so it outlives the delayed Play.
                Invoke("delayedPlayHornAudioSource", 1.2f);
                if (audioSource.clip != null)
                {
                    Destroy(hornAudioSource, audioSource.clip.length + 0.1f + 1.2f);
                } else
                {
                    Destroy(hornAudioSource, 0.8f);
                }
                textExplentation.Text = GenLanguage.Translate("Horn received") + ": \n" + Horns.Inst.horns[SeasonPassDropElement[0].id].hornName;
            }
            else if (SeasonPassDropElement[0].elementType == SeasonPassElementType.PLAYER_EXP)
            {
                objectPlayerExpDrop.GetComponentInChildren<TMPro.TextMeshPro>().text = SeasonPassDropElement[0].amount.ToString() + " XP";
                textExplentation.Text = SeasonPassDropElement[0].amount.ToString() + " " + GenLanguage.Translate("experience points");
            }
            else if (SeasonPassDropElement[0].elementType == SeasonPassElementType.OBSTACLE_EXP)
            {
                objectObstacleExpDrop.GetComponentInChildren<TMPro.TextMeshPro>().text = SeasonPassDropElement[0].amount.ToString() + GenLanguage.Translate(" obstacle credits");
                // Uses the head of ObstacleIDDropped, so an OBSTACLE_EXP drop needs a matching
                // entry there.
                textExplentation.Text = SeasonPassDropElement[0].amount.ToString() + GenLanguage.Translate(" obstacle credits for ") + ObstacleCategories.Inst.GetEvolvableByBaseID(ObstacleIDDropped[0]).obstacleName;
            }
            else if (SeasonPassDropElement[0].elementType == SeasonPassElementType.LOOTBOX)
            {
                textExplentation.Text = GenLanguage.Translate("Cube box dropped");
            }
            else if (SeasonPassDropElement[0].elementType == SeasonPassElementType.EMOTE)
            {
                GameObject emoteObj = Instantiate(EmotesContainer.Inst.emotes[SeasonPassDropElement[0].id], objectEmoteDrop.transform);
                emoteObj.transform.localPosition = Vector3.zero;
                emoteObj.transform.localScale = new Vector3(1f, 1f, 1f);
                emoteObj.transform.localRotation = Quaternion.identity;
                // Moves the whole instantiated emote hierarchy to the ElvizoMenuUI layer, not only
                // its root.
                Utils.SetLayerRecursively(emoteObj, LayerMask.NameToLayer("ElvizoMenuUI"));
                textExplentation.Text = GenLanguage.Translate("Emote received");
            }

            AudioManager.Play("unlockSeasonPass", false, -1f, soundUnlockDelay);

            // Removing the head here is why the count checked in Update already excludes the drop
            // on screen.
            SeasonPassDropElement.RemoveAt(0);
            // Only the season pass panel fills this list, one entry per drop.
            if (ObstacleIDDropped.Count > 0)
                ObstacleIDDropped.RemoveAt(0);
        }
    }

    private void delayedPlayHornAudioSource()
    {
        audioSourceHorn.Play();
    }

    /// <summary>
    /// Either branch starts shrinking the current drop; Update decides from the queue count whether
    /// the background fades as well.
    /// </summary>
    public void SelfPanelClick()
    {
        Debug.Log("Self panel click");
        if (SeasonPassDropElement.Count > 0)
        {
            fadingIn = false;
        } else
        {
            fadingIn = false;
        }
    }
}
