/*
 * Plays or stops a sound by name through a static manager set in Awake. The lookup scans the
 * children in order and takes the first whose name matches exactly, so a later child with the same
 * name is never reached, and a name with no match is ignored by both Play and Stop.
 */
using UnityEngine;

// Cada som é um AudioSource filho com o nome do som
public class Audio : MonoBehaviour
{
    public static Audio manager;

    void Awake()
    {
        manager = this;
    }

    AudioSource Find(string soundName)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == soundName)
                return transform.GetChild(i).GetComponent<AudioSource>();
        }
        return null;
    }

    public void Play(string soundName)
    {
        AudioSource sound = Find(soundName);
        if (sound != null)
            sound.Play();
    }

    public void Stop(string soundName, bool fade)
    {
        AudioSource sound = Find(soundName);
        if (sound != null)
            sound.Stop();
    }
}
