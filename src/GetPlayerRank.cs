/*
 * Shows the signed-in Google Play Games player's name, picture, leaderboard rank, tower score and
 * coin balance, and hands out two coin rewards: a daily one gated by a 24-hour countdown and a
 * rank reward that can be claimed on Mondays. Start restores the countdown, coin balance and claim
 * flags from PlayerPrefs, taking off the real time elapsed since lastCollectTime was saved, then
 * downloads the avatar and fills rank asynchronously from the leaderboard. Update ticks the
 * countdown each frame, enables or disables both buttons from the countdown, the weekday and the
 * rank, and refreshes the labels. setPref writes this state back and stamps lastCollectTime with
 * the current time; it runs on back navigation, pause and quit. Coin totals live in static fields
 * of TheStack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GetPlayerRank : MonoBehaviour
{
    /// <summary>
    /// Start uses these to work out how long the app was away; lastCollectTime is the moment of the
    /// last setPref call, not of the last claim.
    /// </summary>
    public static DateTime lastCollectTime;
    public static DateTime nowTime;
    public static TimeSpan timeDifference;
    /// <summary>
    /// Seconds left before the daily reward can be claimed again; zero or below means it is
    /// claimable.
    /// </summary>
    float collectTimer = 0f;
    public Text playerRanking;

    /// <summary>
    /// Set to 1 once the rank reward has been claimed; Update clears it on any day other than
    /// Monday.
    /// </summary>
    int collected = 0;
    int dailyCollected = 0;

    public Text playerName;
    public Text playerScore;
    public Text playerCoins;
    public Image playerPic;

    string id;
    string url;

    int rank;
    int hours, seconds, minutes;

    public Button rankingRewardButton;
    public Button dailyRewardButton;

    string displayTime;
    public Text dailyButtonText;
    public AudioSource soundEffect;

    string monday = "monday";
    string Monday = "Monday";
    string MONDAY = "MONDAY";

    /// <summary>
    /// Invokes the callback with the rank of the first loaded score whose userID matches; if the
    /// list is empty or no entry matches, the callback never runs and rank keeps its previous
    /// value, 0 at start.
    /// </summary>
    void GetUserRank(string user, System.Action<int> rank)
    {
        Social.LoadScores("YOUR_LEADERBOARD_ID", scores =>
        {
            if (scores.Length > 0)
            {
                Debug.Log("Retrieved " + scores.Length + " scores");

                for (int x = 0; x < scores.Length; x++)
                {
                    if (user == scores[x].userID)
                    {
                        rank(scores[x].rank);
                        break;
                    }
                }
            }
            else
            {
                Debug.Log("Failed to retrieved score");
            }
        });
    }

    public void dailyRewards()
    {
        dailyCollected = 1;
        soundEffect.Play();
        TheStack.coins += 100;
        TheStack.coinEarned += 100;
        // 86400 seconds is one day; Update counts this down and shows it as hours:minutes:seconds.
        collectTimer = 86400f;
    }

    public void collectRankButton()
    {
        soundEffect.Play();
        collected = 1;
        rankingRewardButton.interactable = false;
        // Tiers: rank 1 earns 300, rank 2 earns 200, rank 3 earns 100 and ranks 4 to 100 earn 50;
        // rank 0 (not yet loaded) or above 100 earns nothing, though the claim is still recorded.
        if (rank == 1)
        {
            TheStack.coinEarned += 300;
            TheStack.coins += 300;
        }
        if (rank == 2)
        {
            TheStack.coinEarned += 200;
            TheStack.coins += 200;
        }
        if (rank == 3)
        {
            TheStack.coinEarned += 100;
            TheStack.coins += 100;
        }
        if (rank > 3 && rank <= 100)
        {
            TheStack.coinEarned += 50;
            TheStack.coins += 50;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
            setPref();
        }

        soundEffect.volume = volumeSetting.volume;

        if (collectTimer > 0)
        {
            collectTimer -= Time.deltaTime;
        }

        if (collected != 1)
        {
            // True only on Mondays, since DayOfWeek.ToString() gives the English name "Monday".
            if (string.Compare(monday, DateTime.Now.DayOfWeek.ToString()) == 0 || string.Compare(Monday, DateTime.Now.DayOfWeek.ToString()) == 0
                || string.Compare(MONDAY, DateTime.Now.DayOfWeek.ToString()) == 0)
            {
                if (rank == 1 || rank == 2 || rank == 3 || (rank > 3 && rank <= 100))
                {
                    rankingRewardButton.interactable = true;
                }
                else
                {
                    rankingRewardButton.interactable = false;
                }
            }
            else
            {
                rankingRewardButton.interactable = false;
            }
        }
        else
        {
            rankingRewardButton.interactable = false;
        }

        // Clearing collected on every frame of a non-Monday lets the rank reward be claimed again
        // the following Monday.
        if (!(string.Compare(monday, DateTime.Now.DayOfWeek.ToString()) == 0) && 
            !(string.Compare(Monday, DateTime.Now.DayOfWeek.ToString()) == 0) &&
            !(string.Compare(MONDAY, DateTime.Now.DayOfWeek.ToString()) == 0))
        {
            collected = 0;
        }

        // Example: collectTimer 3725.4 gives seconds 5, minutes 2 and hours 1, displayed as 1:2:5
        // with no zero padding.
        seconds = (int)(collectTimer % 60);
        minutes = (int)(collectTimer / 60) % 60;
        hours = (int)(collectTimer / 60) / 60 % 60;

        displayTime = hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString();
       
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            setPref();
            SceneManager.LoadScene("Menu");
        }
        playerRanking.text = "Rank = > " + rank;
        playerCoins.text = "Coins = > " + TheStack.coins.ToString();
        // The button state is derived from the timer on every frame, so dailyCollected follows the
        // timer rather than controlling it.
        if(collectTimer <= 0)
        {
            dailyCollected = 0;
            dailyRewardButton.interactable = true;
            dailyButtonText.text = "Collect Daily Rewards !!!";
        }
        else
        {
            dailyCollected = 1;
            dailyRewardButton.interactable = false;
            dailyButtonText.text = "Daily Rewards : " + displayTime;
        }
    }
    IEnumerator Start()
    {
        nowTime = DateTime.Now;
        // Example: a saved countdown of 86400 and 3600 seconds away leaves 82800; away longer than
        // the countdown clamps it to 0.
        if (PlayerPrefs.HasKey("lastCollectTime"))
        {
            collectTimer = PlayerPrefs.GetFloat("collectTimer");
            // The timestamp is stored as the text of DateTime.ToBinary, so it is parsed to a long
            // before FromBinary.
            long temp = Convert.ToInt64(PlayerPrefs.GetString("lastCollectTime"));
            lastCollectTime = DateTime.FromBinary(temp);
            timeDifference = nowTime.Subtract(lastCollectTime);

            if (timeDifference.TotalSeconds >= collectTimer)
            {
                collectTimer = 0f;
            }
            else
            {
                collectTimer -= (float)timeDifference.TotalSeconds;
            }

        }

        // prefs
        if (PlayerPrefs.HasKey("coins"))
        {
            TheStack.coins = PlayerPrefs.GetInt("coins");
            TheStack.scoreCount = PlayerPrefs.GetInt("score");
        }
        // A rank reward claimed on an earlier day was a past Monday's, so it is not kept.
        if (PlayerPrefs.HasKey("isCollected") && lastCollectTime.Date == nowTime.Date)
        {
            collected = PlayerPrefs.GetInt("isCollected");
        }
        if (PlayerPrefs.HasKey("dailyCollect"))
        {
            dailyCollected = PlayerPrefs.GetInt("dailyCollect");
        }

        url = PlayGamesPlatform.Instance.GetUserImageUrl();
        id = PlayGamesPlatform.Instance.localUser.id;

        // GetUserRank has not been called yet, so this logs rank's current value, normally 0.
        Debug.Log(id + "'s rank is: " + rank);
        WWW www = new WWW(url);
        // The rank lookup and the name and score labels run only after this avatar download
        // finishes.
        yield return www;
        playerPic.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        GetUserRank(id, status => { rank = status; });
        playerName.text = "Name = > " + PlayGamesPlatform.Instance.GetUserDisplayName();
        playerScore.text = "Tower Stacked => " + TheStack.scoreCount;
    }


    public void backButton()
    {
        // Pausing with true only saves, so this saves the same state twice before leaving the
        // scene.
        OnApplicationPause(true);
        setPref();
        SceneManager.LoadScene("Menu");
    }

    void OnApplicationPause(bool pause)
    {
        // Back from the background, the time away comes off the daily timer as in Start.
        if (!pause)
        {
            // Measures the time away from the timestamp written when the app was paused, since
            // OnApplicationPause(true) calls setPref.
            timeDifference = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("lastCollectTime"))));
            collectTimer = timeDifference.TotalSeconds >= collectTimer ? 0f : collectTimer - (float)timeDifference.TotalSeconds;
        }
        setPref();
    }

    public void setPref()
    {
        PlayerPrefs.SetInt("coinEarned", TheStack.coinEarned);
        PlayerPrefs.SetFloat("collectTimer", collectTimer);
        PlayerPrefs.SetInt("isCollected", collected);
        PlayerPrefs.SetInt("coins", TheStack.coins);
        // Every save re-stamps this with the current time, so the next elapsed-time subtraction
        // counts only from this save.
        PlayerPrefs.SetString("lastCollectTime", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("dailyCollect", dailyCollected);
    }

    void OnApplicationQuit()
    {
        OnApplicationPause(true);
        setPref();
    }
}
