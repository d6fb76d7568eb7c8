/*
 * Lets the Unity inspector act as an editor-time tool. Each public bool works as a one-shot
 * button: Update polls it in edit mode, clears it and then runs its action. The actions dump the
 * Japanese language's characters, write a chosen language's translations through the German
 * language's file writer, or turn a plain text file into C# dictionary lines.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ExportLanguageEditor : MonoBehaviour
{

    public bool export;
    public bool import;
    public int exportLanguageIndex;
    [Space]
    public string exportCharsPath = "";
    [Space]
    public string path = "";
    public string importPath = "";
    [Space]
    public bool exportChars;

    void Start()
    {

    }

    void Update()
    {
        if (exportChars)
        {
            exportChars = false;
            // AllLanguages is ordered English, German, Russian, Japanese, so index 3 is the
            // Japanese entry and index 1 the German one, which these casts rely on.
            LanguageJapanese languageJapanese = (LanguageJapanese) GenLanguage.AllLanguages[3];
            languageJapanese.WriteOutAllChars(exportCharsPath);
        }
        if (export)
        {
            export = false;
            LanguageGerman languageGerman = (LanguageGerman) GenLanguage.AllLanguages[1];
            // exportLanguageIndex must lie in 0 to 3, matching the AllLanguages order.
            GenLanguage language = GenLanguage.AllLanguages[exportLanguageIndex];
            languageGerman.WriteOutFile(path, language.Translations);
        }
        if (import)
        {
            import = false;

            string[] lines = File.ReadAllLines(importPath);
            List<string> output = new List<string>();

            // Stopping at Length - 2 keeps lines[i + 2] in range, so the last two lines are never
            // read as keys.
            for(int i = 0; i < lines.Length - 2; i++)
            {
                if(lines[i].Length >= 2)
                {
                    // A line becomes a key when the next line is bracketed, or when the next line
                    // has text and the one after is blank. For example, "Hello", "[Hallo]" gives
                    // cachedTranslation.Add("@Hello", "Hallo");.
                    if ((!lines[i].StartsWith("[") && lines[i + 1].StartsWith("[")) || (lines[i].Length >= 1 && lines[i + 1].Length >= 1 && lines[i+2].Length == 0))
                    {
                        output.Add("cachedTranslation.Add(\"@" + lines[i] + "\", \"" + lines[i + 1].Replace("[", "").Replace("]", "") + "\");");
                    }
                }
            }

            File.WriteAllLines(path, output.ToArray());
        }
    }

}
