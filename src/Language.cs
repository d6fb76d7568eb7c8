/*
 * On start, localizes the TextMeshPro or TextMeshProUGUI component on the same object. Text
 * beginning with "@" is replaced through GenLanguage.Translate. When GenLanguage.TMPFontAsset is
 * set, the font is swapped for GenLanguage's regular or bold asset. The font size is then scaled
 * by a per-language factor, and the component removes itself so the work runs once per object.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Enables font sizes overriding per language
/// </summary>
[Serializable]
public class LanguageOverrideFontsize
{
    public SystemLanguage language;
    /// <summary>
    /// Multiplies the component's existing font size: 1 leaves it unchanged, and 1.2 turns 30 into
    /// 36.
    /// </summary>
    public float overrideFontSizeFactor;
}

public class Language : MonoBehaviour
{
    [SerializeField] private LanguageOverrideFontsize[] fontsizeOverride;

    TextMeshPro tmp;
    TextMeshProUGUI tmpUI;
    void Start()
    {
        tmp = GetComponent<TextMeshPro>();
        tmpUI = GetComponent<TextMeshProUGUI>();

        // If both component types are present, only the 3D TextMeshPro one is handled.
        if (tmp != null)
        {
            string text = tmp.text;
            if (text.StartsWith("@"))
            {
                tmp.text = GenLanguage.Translate(text);
            }
            if (GenLanguage.TMPFontAsset != null)
            {
                // The bold choice rests on the font asset's name, ignoring case, so a font named
                // "Arial-Bold" gets TMPFontAssetBold.
                if (tmp.font.name.ToLower().Contains("bold"))
                {
                    tmp.font = GenLanguage.TMPFontAssetBold;
                }
                else
                {
                    tmp.font = GenLanguage.TMPFontAsset;
                }
                tmp.UpdateFontAsset();
            }
        }
        else if (tmpUI != null)
        {
            string text = tmpUI.text;
            if (text.StartsWith("@"))
            {
                tmpUI.text = GenLanguage.Translate(text);
            }
            if (GenLanguage.TMPFontAsset != null)
            {
                if (tmpUI.font.name.ToLower().Contains("bold"))
                {
                    tmpUI.font = GenLanguage.TMPFontAssetBold;
                }
                else
                {
                    tmpUI.font = GenLanguage.TMPFontAsset;
                }
                tmpUI.UpdateFontAsset();
            }
        }

        updateFontSize();

        Destroy(GetComponent<Language>());
    }

    /// <summary>
    /// Updates the font size based on language, so certain languages can have a larger font size
    /// </summary>
    private void updateFontSize()
    {
        // Only the first entry matching the current language is applied, because the loop breaks
        // there.
        for (int i = 0; i < fontsizeOverride.Length; i++)
        {
            if (fontsizeOverride[i].language == GenLanguage.CurrentLanguage.SystemLanguage)
            {
                if (tmp != null)
                {
                    tmp.fontSize *= fontsizeOverride[i].overrideFontSizeFactor;
                }
                else if (tmpUI != null)
                {
                    tmpUI.fontSize *= fontsizeOverride[i].overrideFontSizeFactor;
                }
                break;
            }
        }
    }
}
