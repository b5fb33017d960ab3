/*
 * Once at Start, replaces the text of this object's TextMesh or UI Text, chosen by isTextMesh,
 * with the LanguageDictionary entry keyed by its current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslateText : MonoBehaviour 
{
    public bool isTextMesh;

    TextMesh textMesh;
    Text textComponent;

    string text;

    void Start()
    {   
        if (isTextMesh)
        {
            textMesh = GetComponent<TextMesh>();
            textMesh.text = LanguageDictionary.stringList[textMesh.text];
        }
        else
        {
            textComponent = GetComponent<Text>();
            textComponent.text = LanguageDictionary.stringList[textComponent.text];
        }
    }
}
