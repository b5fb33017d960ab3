/*
 * Tutorial target that adds itself to Level.manager.enemyCount. When it falls, it plays its hit
 * animation, frees its tile, and opens the gates once enemyCount is zero or below.
 */
using UnityEngine;

public class TutorialTarget : MonoBehaviour 
{
    void Start()
    {
        Level.manager.enemyCount++;
    }

    public void Fall()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("hit");

        Level.manager.targetList.Remove(transform);

        Level.manager.freeTiles.Add(transform.position);

        if (Level.manager.enemyCount <= 0)
        {
            StartCoroutine(Level.manager.OpenGates());
        }
    }

    
}
