/*
 * Shows this object's mesh when the gameStarted event fires while the component is enabled.
 */
using UnityEngine;

public class TutorialText : MonoBehaviour 
{
    void OnEnable()
    {
        GameEvents.gameStarted += ShowText;
    }

    void OnDisable()
    {
        GameEvents.gameStarted -= ShowText;
    }

    void ShowText()
    {
        GetComponent<MeshRenderer>().enabled = true;
    }
}
