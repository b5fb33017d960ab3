/*
 * Shows and toggles the master volume. The saved "sound" flag is 1 when muted, so a missing key
 * starts with sound on.
 */
using UnityEngine;
using UnityEngine.UI;

public class stSound : MonoBehaviour
{

    public Sprite[] OnOffSprites = new Sprite[2];

    public Image OnOffImage;

    public Text audioText;


    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            SoundOFF();
        }
        else
        {
            SoundON();
        }


    }
    //SOUND CONTROL

    public void SoundSwitch()
    {
        // The toggle reads the live listener volume, not the saved flag, and each branch saves the
        // new state.
        if (AudioListener.volume == 0)
        {
            SoundON();
        }
        else
        {
            SoundOFF();
        }
    }

    private void SoundON()
    {
        AudioListener.volume = 1;
        OnOffImage.sprite = OnOffSprites[1];

        if (audioText != null)
        {
            audioText.text = LanguageDictionary.stringList["DISABLE\nAUDIO"];
        }

        Debug.Log("Sound ON", gameObject);

        PlayerPrefs.SetInt("sound", 0);
    }

    private void SoundOFF()
    {
        AudioListener.volume = 0;
        OnOffImage.sprite = OnOffSprites[0];

        if (audioText != null)
        {
            audioText.text = LanguageDictionary.stringList["ENABLE\nAUDIO"];
        }

        Debug.Log("Sound OFF", gameObject);
        PlayerPrefs.SetInt("sound", 1);
    }
}
