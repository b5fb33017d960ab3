/*
 * Button handler that unpauses the game and hides the given object.
 */
using UnityEngine;

public class btDisable : MonoBehaviour 
{
    public void Disable(GameObject objectToDisable)
    {
        Game.manager.isPaused = false;

        objectToDisable.SetActive(false);
    }
}
