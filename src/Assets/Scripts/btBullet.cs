/*
 * Button handler that toggles the player's penetratorBullet flag and sets the text on its first
 * child to name the mode now active.
 */
using UnityEngine;
using UnityEngine.UI;

public class btBullet : MonoBehaviour 
{
    Text buttonText;

    void Awake()
    {
        buttonText = transform.GetChild(0).GetComponent<Text>();
    }

    public void SwitchBulletMode()
    {
        Player playerController = Player.controller;

        bool givenRadius = playerController.penetratorBullet;

        // The label names the new mode, not the one being switched off.
        if (givenRadius)
        {
            buttonText.text = "Standard bullet";
            playerController.penetratorBullet = false;
        }
        else
        {
            buttonText.text = "Penetrator bullet";
            playerController.penetratorBullet = true;
        }

        print("Perforator bullet: " + playerController.penetratorBullet);
    }
}
