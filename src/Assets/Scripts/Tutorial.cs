/*
 * Holds the current tutorial arrow and listens to the playerMoved event while enabled. When the
 * player's tile equals that arrow's position, the arrow is told it was passed; each TutorialArrow
 * registers itself here in its Start.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour 
{
    public static Tutorial controller;

    public Transform nextArrow;

    public GameObject tutorialSteps;

    void Awake()
    {
        controller = this;        
    }

    void OnEnable()
    {
        GameEvents.playerMoved += CheckTutorialProgress;
    }

    void OnDisable()
    {
        GameEvents.playerMoved -= CheckTutorialProgress;
    }

    void CheckTutorialProgress()
    {
        if (nextArrow != null)
        {
            if (nextArrow.position == Player.controller.currentPlayerTile)
            {
                nextArrow.GetComponent<TutorialArrow>().Passed();                
            }
        }
    }

    void TutorialLevel(int level = 0)
    {
        switch (level)
        {
            case 0: break;
            case 1: break;
            case 2: break;
        }
    }
}
