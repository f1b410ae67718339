/*
 * Tracks five one-time achievements against shared static counters on TheStack: score for the
 * first two, coins earned for the next two and coins spent for the last. Start restores those
 * counters and the claimed flags from PlayerPrefs. Update then rewrites each progress label every
 * frame and makes a claim button interactable only once its goal is reached. Each achievementN
 * method plays a sound, marks its claim and adds coins. setPref writes the five flags back when
 * the app pauses or quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementList : MonoBehaviour {

    public Text progress1;
    public Text progress2;
    public Text progress3;
    public Text progress4;
    public Text progress5;

    public Text buttonA1Text;
    public Text buttonA2Text;
    public Text buttonA3Text;
    public Text buttonA4Text;
    public Text buttonA5Text;

    public Button buttonA1;
    public Button buttonA2;
    public Button buttonA3;
    public Button buttonA4;
    public Button buttonA5;
    /// <summary>
    /// These markers last for the session only; the static A*pref values, set to 1 on claim, are
    /// what setPref saves.
    /// </summary>
    private bool a1Collected, a2Collected, a3Collected, a4Collected, a5Collected;
    /// <summary>
    /// A value of 1 means claimed, and any other value means not yet claimed.
    /// </summary>
    public static int A1pref, A2pref, A3pref, A4pref, A5pref;

    public AudioSource collectedSound;

    // Use this for initialization
    void Start () {

        // Each key is read only if it exists, so on a first run the counters and flags keep the
        // values they already hold.
        if (PlayerPrefs.HasKey("coinEarned")) {
            TheStack.coinEarned = PlayerPrefs.GetInt("coinEarned");
        }
        if (PlayerPrefs.HasKey("coinSpend")) {
            TheStack.coinSpend = PlayerPrefs.GetInt("coinSpend");
        }
        if (PlayerPrefs.HasKey("A1Pref")) {
            A1pref = PlayerPrefs.GetInt("A1Pref");
        }
        if (PlayerPrefs.HasKey("A2Pref")) {
            A2pref = PlayerPrefs.GetInt("A2Pref");
        }
        if (PlayerPrefs.HasKey("A3Pref")) {
            A3pref = PlayerPrefs.GetInt("A3Pref");
        }
        if (PlayerPrefs.HasKey("A4Pref")) {
            A4pref = PlayerPrefs.GetInt("A4Pref");
        }
        if (PlayerPrefs.HasKey("A5Pref")) {
            A5pref = PlayerPrefs.GetInt("A5Pref");
        }
    }
	
	// Update is called once per frame
	void Update () {
		// A row counts as done if either the local flag is set or the saved pref is 1. For
		// example, a score of 50 with A1pref 0 enables button 1; once it is pressed, the row shows
		// Completed and the button stays disabled.
		if(!a1Collected && A1pref != 1) {
            progress1.text = "Progress : " + TheStack.scoreCount + "/50";
            if (TheStack.scoreCount >= 50) {
                buttonA1.interactable = true;  
            } else {
                buttonA1.interactable = false;
            }
            
        } else {
            buttonA1Text.text = "Collected";
            progress1.text = "Completed";
            buttonA1.interactable = false;
        }
        if(!a2Collected && A2pref != 1) {
            progress2.text = "Progress : " + TheStack.scoreCount + "/100";
            if(TheStack.scoreCount >= 100) {
                buttonA2.interactable = true;
            } else {
                buttonA2.interactable = false;
            }

        } else {
            buttonA2Text.text = "Collected";
            progress2.text = "Completed";
            buttonA2.interactable = false;
            
        }
        if (!a3Collected && A3pref != 1) {
            // Achievements 3 and 4 both read coinEarned, with thresholds of 100 and 200.
            progress3.text = "Progress : " + TheStack.coinEarned + "/100";
            if (TheStack.coinEarned >= 100) {
                buttonA3.interactable = true;
            } else {
                buttonA3.interactable = false;
            }
            
        } else {
            buttonA3Text.text = "Collected";
            progress3.text = "Completed";
            buttonA3.interactable = false;
        }
        if (!a4Collected && A4pref != 1) {
            progress4.text = "Progress : " + TheStack.coinEarned + "/200";
            if (TheStack.coinEarned >= 200) {
                buttonA4.interactable = true;
            } else {
                buttonA4.interactable = false;
            }
            
        } else {
            buttonA4Text.text = "Collected";
            progress4.text = "Completed";
            buttonA4.interactable = false;
        }
        if (!a5Collected && A5pref != 1) {
            // The fifth achievement is driven by coinSpend, with a threshold of 500.
            progress5.text = "Progress : " + TheStack.coinSpend + "/500";
            if (TheStack.coinSpend >= 500) {
                buttonA5.interactable = true;
            } else {
                buttonA5.interactable = false;
            }
            
        } else {
            buttonA5Text.text = "Collected";
            progress5.text = "Completed";
            buttonA5.interactable = false;
        }
    }

    void OnApplicationPause(bool pause) {
        setPref();
    }
    void OnApplicationQuit() {
        setPref();
    }

    /// <summary>
    /// This method is static, so it needs no instance; it writes only the five claim flags, not the
    /// coin counters.
    /// </summary>
    public static void setPref() {
        PlayerPrefs.SetInt("A1Pref", A1pref);
        PlayerPrefs.SetInt("A2Pref", A2pref);
        PlayerPrefs.SetInt("A3Pref", A3pref);
        PlayerPrefs.SetInt("A4Pref", A4pref);
        PlayerPrefs.SetInt("A5Pref", A5pref);

    }

    /// <summary>
    /// The rewards are 50, 100, 50, 100 and 150 coins for achievements 1 to 5. The claim is flagged
    /// in the same call, so the next Update disables the button and the reward cannot be collected
    /// twice.
    /// </summary>
    public void achievement1() {
        collectedSound.Play();
        A1pref = 1;
        TheStack.coins += 50;
        a1Collected = true;
    }

    public void achievement2() {
        collectedSound.Play();
        A2pref = 1;
        TheStack.coins += 100;
        a2Collected = true;
    }
    public void achievement3() {
        collectedSound.Play();
        A3pref = 1;
        TheStack.coins += 50;
        a3Collected = true;
    }
    public void achievement4() {
        collectedSound.Play();
        A4pref = 1;
        TheStack.coins += 100;
        a4Collected = true;
    }
    public void achievement5() {
        collectedSound.Play();
        A5pref = 1;
        TheStack.coins += 150;
        a5Collected = true;
    }
}
