/*
 * Signs the player in to Google Play Games and offers static helpers to post a score to a
 * leaderboard and to show it. Start, and every later frame until isReady is true, rebuilds the
 * Play Games configuration, activates the platform and, only when InternetAccess reports a
 * connection, requests authentication whose callback sets isReady.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
    public Text errorText;
    public static bool isReady = false;


    // Start is called before the first frame update
    void Start()
    {
        AuthenticateUser();
    }

    // Update is called once per frame
    void Update()
    {
        // Sign-in is tried again only until it succeeds.
        if (!isReady)
        {
            AuthenticateUser();
        }
    }

    void AuthenticateUser()
    {
        PlayGamesClientConfiguration clientConfiguration = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(clientConfiguration);
        PlayGamesPlatform.Activate();

        if (InternetAccess.networkReady)
        {
            // Authentication is asynchronous, so isReady stays false until this callback runs and
            // Update may start further sign-in requests on the frames in between.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Logged in to Google Play Games Services");
                    isReady = true;
                }
                else
                {
                    isReady = false;
                    Debug.LogError("Unable to sign in to Google Play Games Service");
                }
            });
        }
    }

    /// <summary>
    /// The outcome is only logged; a failed post is not tried again.
    /// </summary>
    public static void PostToLeaderboard(long newScore)
    {
        Social.ReportScore(newScore, "YOUR_LEADERBOARD_ID", (bool success) =>
        {
            if (success)
            {
                Debug.Log("Posted new score to leaderboard");
            }
            else
            {
                Debug.LogError("Unable to post new score to leaderboard");
            }
        });
    }

    // Show Leaderboard UI
    public static void ShowLeaderboardUI()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
}
