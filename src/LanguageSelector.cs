/*
 * On Awake, sets GenLanguage's current language from the name in Inventory.SelectedLanguage.
 */
using UnityEngine;

public class LanguageSelector : MonoBehaviour
{
    GenLanguage[] allLanguages;

    private void Awake()
    {
        GenLanguage.SetCurrentLanguage(GenLanguage.GetLanguageByName(Inventory.SelectedLanguage));
    }
}
