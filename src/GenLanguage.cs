/*
 * Keeps the active language as static state and translates "@"-prefixed keys through that
 * language's Translations dictionary. Subclasses supply the name, the dictionary and optional
 * TextMeshPro fonts. In stored values, '§' marks a line break. A fixed registry of four language
 * instances serves lookups by name and a font fallback for text that the default font cannot
 * render.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GenLanguage
{
    private static GenLanguage curLanguage { get; set; }
    public static void SetCurrentLanguage(GenLanguage lan)
    {
        curLanguage = lan;
    }

    /// <summary>
    /// Creates a German language on first read when none has been set, so callers never get null.
    /// </summary>
    public static GenLanguage CurrentLanguage
    {
        get
        {
            if (curLanguage == null)
                curLanguage = new LanguageGerman();
            return curLanguage;
        }
    }

    /// <summary>
    /// Adds "@" when missing and tries the whole key first. Otherwise it splits on '§' and
    /// translates each part separately. If there is no '§' and no match, it returns the text
    /// without its first character.
    /// </summary>
    public static string Translate(string text)
    {
        if (curLanguage == null)
            curLanguage = new LanguageGerman();

        if (!text.StartsWith("@"))
            text = "@" + text;

        // Any '§' inside a stored translation becomes a newline.
        if (curLanguage.Translations.ContainsKey(text))
            return curLanguage.Translations[text].Replace('§', '\n');

        // Example: "@Play§Quit" with no full-key entry splits into "Play" and "Quit". Each is
        // looked up as "@Play" or "@Quit", falls back to its raw text, and the parts are joined
        // with '\n'.
        var splitVersion = text.Replace("@", "").Split('§');
        if (splitVersion.Length >= 2)
        {
            string final = "";
            for (int i = 0; i < splitVersion.Length; i++)
            {
                // An empty part, as in "A§§B", adds only the newline, so it yields a blank line.
                if (splitVersion[i].Length > 0)
                {
                    if (curLanguage.Translations.ContainsKey("@" + splitVersion[i]))
                        final += curLanguage.Translations["@" + splitVersion[i]].Replace('§', '\n');
                    else
                        final += splitVersion[i];
                }
                final += "\n";
            }
            // The loop appends a newline after every part, so final always ends in exactly one
            // extra '\n'.
            final = final.Substring(0, final.Length - 1); //Skip the last newline added
            return final;
        }

        return text.Substring(1);
    }

    /// <summary>
    /// Unlike CurrentLanguage, these static font getters do not create a default language, so they
    /// return null until one is set.
    /// </summary>
    public static TMP_FontAsset TMPFontAsset { get { if (curLanguage == null) return null; else return curLanguage.OverrideFontAsset; } }
    public static TMP_FontAsset TMPFontAssetBold { get { if (curLanguage == null) return null; else return curLanguage.OverrideFontAssetBold; } }

    public virtual TMP_FontAsset OverrideFontAsset { get { return null; } }
    public virtual TMP_FontAsset OverrideFontAssetBold { get { return null; } }

    public virtual string LanguageName { get { return "General"; } }
    public virtual SystemLanguage SystemLanguage { get; }
    public virtual Dictionary<string, string> Translations { get; }

    /// <summary>
    /// The order of this array is relied on elsewhere by index: English at 0, German at 1, Japanese
    /// at 3.
    /// </summary>
    private static GenLanguage[] allLanguages = new GenLanguage[] { new LanguageEnglish(), new LanguageGerman(), new LanguageRussian(), new LanguageJapanese() };
    public static GenLanguage[] AllLanguages { get { return allLanguages; } }

    /// <summary>
    /// Tries the Russian font first, then the Japanese font, and returns the first whose
    /// HasCharacters reports every character of text present. Otherwise it returns defaultFont.
    /// </summary>
    public static TMP_FontAsset GetCompatibleFontAsset(string text, TMP_FontAsset defaultFont)
    {
        LanguageRussian russian = (LanguageRussian)GetLanguageByName("Russian");
        LanguageJapanese japanese = (LanguageJapanese)GetLanguageByName("Japanese");

        if (russian.OverrideFontAsset.HasCharacters(text))
            return russian.OverrideFontAsset;

        if (japanese.OverrideFontAsset.HasCharacters(text))
            return japanese.OverrideFontAsset;

        return defaultFont;
    }

    public static GenLanguage GetLanguageByName(string languageName)
    {
        for(int i = 0; i < allLanguages.Length; i++)
        {
            if(allLanguages[i].LanguageName == languageName)
            {
                return allLanguages[i];
            }
        }
        // An unknown name falls back to the first entry, English.
        return allLanguages[0];
    }
}
