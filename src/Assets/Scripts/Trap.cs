/*
 * Keeps the trap in Level.manager.trapList from Start until DisableTrap or Close removes it. Close
 * also triggers the closing animation and plays its sounds; Idle and Close use the Animator, which
 * is fetched only when bearTrap is set.
 */
using UnityEngine;

public class Trap : MonoBehaviour 
{
    Animator anim;

    public bool bearTrap;

    void Awake()
    {
        if (bearTrap)
        {
            anim = transform.GetChild(0).GetComponent<Animator>();
        }
    }

    void Start()
    {
        Level.manager.trapList.Add(transform);
    }

    public void DisableTrap()
    {
        Level.manager.trapList.Remove(transform);
    }

    public void Idle()
    {
        anim.SetTrigger("idle");
    }

    public void Close()
    {
        anim.SetTrigger("close");

        Audio.manager.Play("bearTrap");
        Audio.manager.Play("stab");

        Level.manager.trapList.Remove(transform);
    }

}
