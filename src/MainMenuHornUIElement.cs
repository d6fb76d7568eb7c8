/*
 * One row in the horn or emote list. It shows the item's name and holds its id, its sound or emote
 * prefab, and an ownership flag that enables or disables its checkbox. It forwards checkbox
 * changes to its list and previews the item when the test button is pressed.
 */
using TMPro;
using UnityEngine;

public class MainMenuHornUIElement : MonoBehaviour
{
    [SerializeField] private TextMeshPro textMeshHornName;
    [SerializeField] private ElvizoMenuCheckbox checkBox;

    private HornSound hornSound;
    private GameObject prefabEmote;
    private bool isOwned;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public MainMenuHornList MainMenuHornList { get; set; }
    
    /// <summary>
    /// MainMenuHornList must already be set, which the list does when it builds the row.
    /// </summary>
    public void CheckedChanged()
    {
        MainMenuHornList.CheckboxChanged(checkBox);
    }

    public ElvizoMenuCheckbox CheckBox => checkBox;

    public void ButtonTestHornClick()
    {
        // A row with no emote prefab is treated as a horn row and plays its sound.
        if (prefabEmote == null)
        {
            AudioManager.Play(HornSound.clip, false, HornSound.volume);
        }
        else
        {
            var emote = Instantiate(EmotePrefab);
            emote.transform.position = MainMenuHornList.PlayerPreview.position;
            // The preview emote is scaled up by 1.25 and destroyed after its own duration.
            emote.transform.localScale *= 1.25f;
            Destroy(emote, emote.GetComponent<Emote>().duration);
        }
    }

    public int HornID { get; set; }

    public HornSound HornSound
    {
        get => hornSound;
        set
        {
            hornSound = value;
            textMeshHornName.text = hornSound.hornName;
        }
    }

    public GameObject EmotePrefab
    {
        get => prefabEmote;
        set
        {
            prefabEmote = value;
            if (prefabEmote != null)
            {
                textMeshHornName.text = prefabEmote.GetComponent<Emote>().emoteName;
            }
        }
    }

    public bool IsOwned
    {
        get => isOwned;
        set
        {
            isOwned = value;
            // An unowned item gets a disabled checkbox, so it cannot be selected.
            checkBox.IsDisabled = !isOwned;
        }
    }
}
