/*
 * Displays one scoreboard row, writing each property straight into its text field.
 */
using TMPro;
using UnityEngine;

public class TabScoreboardPlayer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textMeshPlayername;
    [SerializeField] private TextMeshProUGUI textMeshPoints;
    [SerializeField] private TextMeshProUGUI textMeshPosition;

    public string Playername
    {
        get => textMeshPlayername.text;
        set
        {
            textMeshPlayername.text = value;
            
            // If the current font lacks glyphs for the name, a font from
            // GenLanguage.GetCompatibleFontAsset is set, and UpdateFontAsset applies it.
            if (!textMeshPlayername.font.HasCharacters(value))
            {
                textMeshPlayername.font = GenLanguage.GetCompatibleFontAsset(value, textMeshPlayername.font);
                textMeshPlayername.UpdateFontAsset();
            }
        }
    }

    private int points = 0;
    public int Points
    {
        get => points;
        set
        {
            points = value;
            // Points are cached in a field, so the getter returns the number without parsing the
            // text.
            textMeshPoints.text = points.ToString();
        }
    }

    private int position = 0;
    public int Position
    {
        get => position;
        set
        {
            position = value;
            // Rank is shown with a trailing dot, so 3 displays as "3.".
            textMeshPosition.text = position + ".";
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
