/*
 * Labels this Text with the player's weapon range once, at Start.
 */
using UnityEngine;

public class WeaponRange : MonoBehaviour 
{
	void Start () 
    {
        GetComponent<UnityEngine.UI.Text>().text = "Weapon range: " + Player.controller.weaponRange;
	}
}
