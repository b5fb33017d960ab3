/*
 * Button handler that reloads the gameplay scene from the start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class btRestart : MonoBehaviour 
{
    public void Restart()
    {
        SceneManager.LoadScene("gameplay");
    }
}
