/*
 * Cycles through the available maps with plus and minus buttons, where index -1 means no map
 * chosen and shows a question-mark sprite. Start spawns a maps manager prefab. Update polls that
 * manager until its Maps array is filled, copies the array and destroys the instance. Update also
 * redraws the sprite whenever the selected index differs from the last one drawn.
 */
using UnityEngine;

public class MatchmakingGamemodeMap : MonoBehaviour
{
    [Header("Settings")]
    [Space]
    [Header("References")]
    [SerializeField] private Sprite questionMap;
    [SerializeField] private SpriteRenderer mapSprite;

    [SerializeField] private GameObject mapsManagerPrefab;
    private GameObject instMapsManager;

    private Map[] maps;
    private int selectedMap = -1;
    /// <summary>
    /// Starting at -2, which selectedMap never equals after clamping, forces a redraw on the first
    /// Update.
    /// </summary>
    private int oldMap = -2;
    // Start is called before the first frame update
    void Start()
    {
        instMapsManager = Instantiate(mapsManagerPrefab);

        refreshSprite();
    }

    // Update is called once per frame
    void Update()
    {
        if (selectedMap != oldMap)
        {
            oldMap = selectedMap;
            refreshSprite();
        }

        if(instMapsManager != null)
        {
            if (instMapsManager.GetComponent<MapsManager>().Maps.Length > 0)
            {
                maps = instMapsManager.GetComponent<MapsManager>().Maps;
                Destroy(instMapsManager);
            }
        }
    }

    public void ButtonPlusClick()
    {
        selectedMap++;
        // Wraps past the last map back to -1; with 3 maps, 2 becomes 3 and then -1.
        if (selectedMap >= maps.Length)
            selectedMap = -1;
    }

    public void ButtonMinusClick()
    {
        selectedMap--;
        // Wraps below -1 to the last map; with 3 maps, -1 becomes -2 and then 2.
        if (selectedMap < -1)
            selectedMap = maps.Length-1;
    }

    private void refreshSprite()
    {
        // Out-of-range indices, including -1 and values set through SelectedMap, fall through to
        // the question sprite.
        if(selectedMap >= 0 && selectedMap < maps.Length)
        {
            mapSprite.sprite = maps[selectedMap].MiniMapSprite;
        }
        else
        {
            mapSprite.sprite = questionMap;
        }
    }

    public int SelectedMap { get => selectedMap; set => selectedMap = value; }
}
