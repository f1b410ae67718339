/*
 * Holds the shared game volume. Start loads the saved value or falls back to 1 or 0 from
 * MainMenu.soundOn, and Update copies it onto the slider every frame. setVolume takes slider
 * changes and turns sound on for any positive value, but zero leaves soundOn unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class volumeSetting : MonoBehaviour
{
    public Slider slider;
    public static float volume;
    void Start()
    {
        if(PlayerPrefs.HasKey("volume"))
        {
            volume = PlayerPrefs.GetFloat("volume");
        }
        else
        {
            if (MainMenu.soundOn)
            {
                volume = 1;
            }
            if (!MainMenu.soundOn)
            {
                volume = 0;
            }
        }

        
    }

    // Update is called once per frame
    void Update()
    {
        slider.value = volume;
    }

    public void setVolume(float setVolume)
    {
        if(setVolume>0)
        {
            MainMenu.soundOn = true;
        }
        volume = setVolume;
    }
}
