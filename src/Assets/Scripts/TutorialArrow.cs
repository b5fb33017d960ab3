/*
 * Tutorial arrow that becomes the current one when it starts. Passing it can open the level gates,
 * and it activates the next arrow, whose own Start then takes over as current.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour 
{
    public bool openLevelGates;
    public bool lastArrow;

    public GameObject nextArrow;
    public string animationClip = string.Empty;
    
	void Start () 
    {
        Tutorial.controller.nextArrow = transform;
	}
	
    public void Passed()
    {
        if (openLevelGates)
            Level.manager.OpenGatesEvent();

        if (!lastArrow)
        {
            gameObject.SetActive(false);
            nextArrow.SetActive(true);
        }
        else
        {
            Debug.Log("Last arrow!");
        }
    }
}
