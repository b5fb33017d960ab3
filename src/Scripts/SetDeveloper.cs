/*
 * Saves the character mapped from a developer index and unlocks one of two achievements: index 0
 * gets the first and any other index the second. It then reloads the first scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetDeveloper : MonoBehaviour
{


    public void SetDev(int devNumber = 0)
    {
        PlayerPrefs.SetInt("chosenChar", CharDetails.devNumber[devNumber]);

        //Unlock achievements
        if (devNumber == 0)
        {
            Achievements.Unlock("YOUR_FIRST_DEVELOPER_ACHIEVEMENT_ID", 100);					
        }
        else
        {
            Achievements.Unlock("YOUR_SECOND_DEVELOPER_ACHIEVEMENT_ID", 100);
        }


        SceneManager.LoadScene(0);


    }
}
