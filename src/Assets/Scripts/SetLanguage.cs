/*
 * At Awake, passes the device language to LanguageDictionary when it is English, Spanish or
 * Portuguese, and English otherwise, so later text lookups use that language.
 */
using UnityEngine;

public class SetLanguage : MonoBehaviour 
{
    void Awake()
    {
        if (Application.systemLanguage == SystemLanguage.English || Application.systemLanguage == SystemLanguage.Spanish || Application.systemLanguage == SystemLanguage.Portuguese)
            LanguageDictionary.SetLanguage(Application.systemLanguage);
        else
            LanguageDictionary.SetLanguage(SystemLanguage.English);

        Debug.Log("<color=cyan>Language set: " + Application.systemLanguage + "</color>", gameObject);
    }
}
