/*
 * Supplies the English GenLanguage: its display name, Unity's English system-language tag, and a
 * key-to-text table built once on first read.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageEnglish : GenLanguage
{
    public override string LanguageName
    {
        get
        {
            return "English";
        }
    }

    public override SystemLanguage SystemLanguage
    {
        get
        {
            return SystemLanguage.English;
        }
    }

    private Dictionary<string, string> cachedTranslation;

    public override Dictionary<string, string> Translations
    {
        get
        {
            // The table is filled on first access and reused afterwards, so every caller shares
            // one dictionary; a repeated key below would make Add throw.
            if (cachedTranslation == null)
            {
                cachedTranslation = new Dictionary<string, string>();
                cachedTranslation.Add("@JOIN", "JOIN");
                cachedTranslation.Add("@Name", "Name");
                cachedTranslation.Add("@Room ID", "Room ID");
                cachedTranslation.Add("@german_geschnappt", "");
            }

            return cachedTranslation;
        }
    }
}
