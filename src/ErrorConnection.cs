/*
 * Shows a connection screen and waits five seconds. After that, each frame it loads the Menu scene
 * if InternetAccess.networkReady and Leaderboard.isReady are both true; otherwise it shows an
 * error message and a retry button and hides the wifi logo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ErrorConnection : MonoBehaviour {
    /// <summary>
    /// This is set only by the coroutine; until then, Update does nothing.
    /// </summary>
    bool ready;
    public GameObject retryButton;
    public GameObject wifiLogo;
    public Text retryText;
	// Use this for initialization
	void Start () {
        StartCoroutine(ConnectToNetwork());
        retryText.text = "Connecting to network...";
    }
    IEnumerator ConnectToNetwork()
    {
        yield return new WaitForSeconds(5);
        ready = true;
    }

    void FixedUpdate()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (ready)
        {
            if (InternetAccess.networkReady == true && Leaderboard.isReady == true) {
                SceneManager.LoadScene("Menu");
            } else {
                retryText.text = "Unable Connect to network";
                retryButton.SetActive(true);
                wifiLogo.SetActive(false);
            }
           

        }
    }

    /// <summary>
    /// Reloading the NetworkConnection scene restarts the five-second wait. LoadScene completes at
    /// the end of the frame, so the text is set on the current screen until that screen is
    /// replaced.
    /// </summary>
    public void RetryButton()
    {
        SceneManager.LoadScene("NetworkConnection");
        retryText.text = "Connecting to network...";
        
    }
}
