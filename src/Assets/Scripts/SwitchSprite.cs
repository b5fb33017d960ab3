/*
 * Swaps an image between two sprites every interval seconds and can hide its first child while the
 * second sprite shows. Blinking starts only when the saved bank balance is at least 500.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSprite : MonoBehaviour
{

    public bool blinkChild;

    public float interval = 1;

    public Sprite[] sprites = new Sprite[2];

    private Image imageToChange;
	// Use this for initialization
	void Start ()
	{
        if (PlayerPrefs.GetInt(CharDetails.bankBalance) / CharDetails.standardSaveMultiplier >= 500)
        {
            imageToChange = GetComponent<Image>();
            InvokeRepeating("Switch", interval, interval);
        }
       
	}

    void Switch()
    {
        // Any sprite other than the first counts as the second, so the next tick sets the first.
        if (imageToChange.sprite == sprites[0])
        {
            if (blinkChild)
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
            imageToChange.sprite = sprites[1];
        }
        else
        {
            if (blinkChild)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            imageToChange.sprite = sprites[0];

        }

    }
}
