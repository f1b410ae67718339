/*
 * Plays the start screen, achievements, shop, garbage-car deliveries, ads, leaderboard, rank
 * screen and background scenery as a player would, through Play's command lines. Each test starts
 * with Play.Start, which restores every static to its starting value and empties the PlayerPrefs
 * store, so nothing from one test leaks into the next. To reach a state without playing up to it,
 * some tests write TheStack's statics or PlayerPrefs keys directly, often followed by a "wait
 * 0.02" so the scripts can read the new value. Results are read back from Text contents, button
 * interactable flags, TheStack statics, the stored prefs and captured console output.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>The start screen, achievements, shop, delivery, ads, leaderboard, rank screen and background.</summary>
public class ScreenTests
{
    [Fact]
    public void OnlineTheStartScreenOpensTheMenuAfter5Seconds()
    {
        // Start returns right after loading the start scene when that scene is asked for, so the
        // clock here begins at zero.
        Play.Start("NetworkConnection");
        var log = new StringWriter();
        // The capture is set after Start because Start points Console.Error at TextWriter.Null,
        // and Debug.Log writes to Console.Error.
        Console.SetError(log);
        Play.Run("wait 4.9");
        Assert.Equal(("NetworkConnection", "Connecting to network..."), (Engine.sceneName, Play.Text("retryText")));
        // Exactly one login is logged in the first 4.9 seconds.
        Assert.Single(Regex.Matches(log.ToString(), "Logged in"));
        // The extra 0.2 s takes the total to 5.1 s, past the 5-second switch to the Menu.
        Play.Run("wait 0.2");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void OfflineTheStartScreenOffersARetryThatStartsItAgain()
    {
        Play.Start("NetworkConnection");
        // The network is turned off before the 5 seconds are up, so the check at the end fails and
        // the retry appears.
        Play.Run("network off", "wait 5.1");
        Assert.Equal("Unable Connect to network", Play.Text("retryText"));
        Assert.Contains("retryButton: on", Play.Run("show"));
        Play.Run("tap retryButton", "wait 0.02");
        Assert.Equal(("NetworkConnection", "Connecting to network..."), (Engine.sceneName, Play.Text("retryText")));
        // Once tapped, the retry button is hidden again, so "show" no longer lists it.
        Assert.DoesNotContain("retryButton", Play.Run("show"));
    }

    [Fact]
    public void AnAchievementUnlocksIsClaimedForCoinsAndStaysClaimed()
    {
        Play.Start("Game");
        Play.Run("tap achievements", "wait 0.02");
        Assert.Equal(("Progress : 0/50", false), (Play.Text("progress1"), Play.On("buttonA1")));
        // Score 50 is the first achievement's threshold. Claiming it adds 50 coins to the starting
        // 100, which gives 150. Leaving the scene and coming back shows that the claim was stored.
        TheStack.scoreCount = 50;
        Play.Run("wait 0.02", "tap buttonA1", "tap closeAchievements", "key escape", "scene Game", "tap achievements", "wait 0.02");
        Assert.Equal(150, TheStack.coins);
        Assert.Equal(("Completed", "Collected", false), (Play.Text("progress1"), Play.Text("buttonA1Text"), Play.On("buttonA1")));
    }

    [Fact]
    public void EachAchievementUnlocksAtItsThresholdAndTheFifthOnCoinsSpent()
    {
        Play.Start("Game");
        Play.Run("tap achievements");
        TheStack.coinSpend = 499;
        // Each row sets score and coins earned, then checks which of the five buttons are lit.
        // With 49 points nothing is lit, and 50 points light the first button. At 100 points and
        // 100 earned the first three are lit, and 600 earned adds the fourth.
        foreach (var (score, earned, on) in new[] { (49, 99, "00000"), (50, 99, "10000"), (100, 100, "11100"), (100, 600, "11110") })
        {
            (TheStack.scoreCount, TheStack.coinEarned) = (score, earned);
            Play.Run("wait 0.02");
            Assert.Equal(on, Play.Lit("buttonA1", "buttonA2", "buttonA3", "buttonA4", "buttonA5"));
        }
        // The fifth achievement tracks coins spent against 500, so 499 still leaves it off.
        Assert.Equal("Progress : 499/500", Play.Text("progress5"));
        TheStack.coinSpend = 500;
        // Claiming the fifth adds 150, taking 100 coins to 250.
        Play.Run("wait 0.02", "tap buttonA5");
        Assert.Equal(250, TheStack.coins);
    }

    [Fact]
    public void TheShopAdds1000CoinsOnlyForAPaidPurchase()
    {
        Play.Start("Game");
        // Without payNext, the purchase does not pay, and coins stay at 100.
        Play.Run("tap shop", "tap buy1000");
        Assert.Equal(100, TheStack.coins);
        UnityPurchasing.payNext = true;
        Play.Run("tap buy1000");
        Assert.Equal(1100, TheStack.coins);
    }

    [Fact]
    public void ADeliveryIsBoughtCountsDownAndIsCollectedIntoTheGame()
    {
        Play.Start("Game");
        // After three aligned drops there are 140 coins and 12 blocks. The 3-minute delivery costs
        // 25 coins, which leaves 115. Half a second into its 180 s, it reads 0:2:59.
        for (int i = 0; i < 3; i++) Play.Drop();
        Play.Run("tap garbageCarButton", "wait 0.02", "tap button3", "wait 0.5");
        Assert.Equal(("115", "0:2:59"), (Play.Text("coinsText"), Play.Text("button3Text")));
        // While a delivery is counting down, the other buttons and collect stay off.
        Assert.False(Play.On("button30") || Play.On("collectButton"));
        Play.Run("wait 180");
        Assert.Equal("Finished", Play.Text("button3Text"));
        Play.Run("tap collectButton", "tap back", "wait 0.04");
        // Collecting adds one block to the 12 left, so the Game scene shows 13.
        Assert.Equal(("Game", "Block Left : 13/100", "Coins : 115"), (Engine.sceneName, Play.Text("blockAmountText"), Play.Text("coinText")));
    }

    [Fact]
    public void WhileADeliveryWaitsNoOtherCanBeBoughtAndTheCountdownReadsHoursMinutesSeconds()
    {
        Play.Start("Menu");
        // Coins are stored before the scene loads so that the delivery screen starts with them.
        // The 90-minute delivery costs 100, taking 300 to 200.
        PlayerPrefs.SetInt("coins", 300);
        Play.Run("scene GarbageCarManagement", "tap button90", "wait 0.02");
        Assert.Equal(("1:29:59", "200"), (Play.Text("button90Text"), Play.Text("coinsText")));
        // thirtyMinutes is called directly while the 90-minute delivery waits. It neither charges
        // coins nor starts a countdown.
        Play.Find<GarbageCarTime>("GarbageCarTime").thirtyMinutes();
        Play.Run("wait 0.02");
        Assert.Equal(("30 Minutes", "200"), (Play.Text("button30Text"), Play.Text("coinsText")));
    }

    [Fact]
    public void AtTheBlockCapACollectIsRefusedAndTheDeliveryWaits()
    {
        Play.Start("Menu");
        PlayerPrefs.SetInt("coins", 100);
        PlayerPrefs.SetInt("blockAmount", 91);
        // A 30-minute delivery is bought with the last 100 coins and waited out in full, but at 91
        // blocks the collect is turned down.
        Play.Run("scene GarbageCarManagement", "tap button30", "wait 1800", "tap collectButton");
        Assert.Contains("unableCollect x1", Play.Run("show"));
        Assert.True(Play.On("collectButton"));
        Play.Run("tap back");
        // The refused collect leaves the stored block count unchanged.
        Assert.Equal(91, PlayerPrefs.GetInt("blockAmount"));
    }

    [Fact]
    public void TimeAwayFromTheDeliveryScreenComesOffTheTimer()
    {
        Play.Start("Menu");
        PlayerPrefs.SetInt("coins", 100);
        Play.Run("scene GarbageCarManagement", "tap button30", "tap back");
        // lastOnline holds DateTime.ToBinary as text. Putting it 600 s back makes reopening the
        // scene take 10 minutes off, so 30:00 becomes 20:00, shown as 0:19:59 once part of a
        // second has passed.
        PlayerPrefs.SetString("lastOnline", DateTime.Now.AddSeconds(-600).ToBinary().ToString());
        Play.Run("scene GarbageCarManagement");
        Assert.Equal("0:19:59", Play.Text("button30Text"));
        Play.Run("background on");
        // Coming back from the background applies the same check, which takes another 10 minutes
        // off and leaves 0:9:59.
        PlayerPrefs.SetString("lastOnline", DateTime.Now.AddSeconds(-600).ToBinary().ToString());
        Play.Run("background off", "wait 0.02");
        Assert.Equal("0:9:59", Play.Text("button30Text"));
    }

    [Fact]
    public void AWatchedAdCutsTheWaitByItsAmountAndNeverBelowZero()
    {
        Play.Start("Menu");
        PlayerPrefs.SetInt("coins", 100);
        Play.Run("scene GarbageCarManagement", "tap button3", "tap adsButton");
        // One ad cuts 60 s from the 180 s delivery, which leaves 120 s, shown as 0:1:59.
        Assert.Equal("0:1:59", Play.Text("button3Text"));
        // After 100 s about 20 s remain. The next 60 s cut stops at zero, so the delivery reads
        // Finished and can be collected.
        Play.Run("wait 100", "tap adsButton", "wait 0.02");
        Assert.Equal(("Finished", true), (Play.Text("button3Text"), Play.On("collectButton")));
    }

    [Fact]
    public void ASaveReportsTheScoreToTheBoardThatTheLeaderboardButtonShows()
    {
        Play.Start("Game");
        for (int i = 0; i < 3; i++) Play.Drop();
        var (stdout, output) = (Console.Out, new StringWriter());
        // The leaderboard is printed to standard output, so that output is captured around the
        // tap.
        Console.SetOut(output);
        Play.Run("tap leaderboard");
        Console.SetOut(stdout);
        // Three aligned drops score 1, 1 and then 2, so the board shows 4.
        Assert.Contains("1. local-player 4", output.ToString());
        // With the network off, the leaderboard tap goes back to the start screen.
        Play.Run("network off", "tap leaderboard");
        Assert.Equal("NetworkConnection", Engine.sceneName);
    }

    [Fact]
    public void TheRankScreenShowsThePlayerAndPaysTheDailyAndRankRewards()
    {
        Play.Start("Game");
        for (int i = 0; i < 3; i++) Play.Drop();
        Play.Run("key escape", "scene PlayerRank", "wait 0.1");
        Assert.Equal(("Name = > Player", "Tower Stacked => 4", "Rank = > 1"), (Play.Text("playerName"), Play.Text("playerScore"), Play.Text("playerRanking")));
        Assert.NotNull(Play.Find<UnityEngine.UI.Image>("playerPic").sprite);
        Play.Run("tap dailyRewardButton");
        // The daily reward adds 100 to the 140 coins from three drops, which makes 240. It then
        // locks with a countdown from 23:59:59.
        Assert.Equal(("Coins = > 240", "Daily Rewards : 23:59:59", false), (Play.Text("playerCoins"), Play.Text("dailyButtonText"), Play.On("dailyRewardButton")));
        // collectRankButton is called directly here rather than tapped. It adds 300, which takes
        // 240 to 540.
        Play.Find<GetPlayerRank>("GetPlayerRank").collectRankButton();
        Assert.Equal(540, TheStack.coins);
    }

    [Fact]
    public void TheDailyRewardLocksFor24Hours()
    {
        Play.Start("Menu");
        Play.Run("scene PlayerRank", "tap dailyRewardButton", "tap back", "scene PlayerRank");
        Assert.False(Play.On("dailyRewardButton"));
        // Moving the last collect time back 24 hours unlocks the reward the next time the scene
        // loads.
        PlayerPrefs.SetString("lastCollectTime", DateTime.Now.AddHours(-24).ToBinary().ToString());
        Play.Run("scene PlayerRank");
        Assert.True(Play.On("dailyRewardButton"));
        Play.Run("tap dailyRewardButton", "background on");
        PlayerPrefs.SetString("lastCollectTime", DateTime.Now.AddHours(-24).ToBinary().ToString());
        // Coming back from the background runs the same 24-hour check.
        Play.Run("background off", "wait 0.02");
        Assert.True(Play.On("dailyRewardButton"));
    }

    [Fact]
    public void CloudsDriftInAndTheCharacterWalks()
    {
        Play.Start("Game");
        // Score 3 is set before waiting. The clouds start at x of 70 or -70, and the assert at the
        // end checks that none is still at that spot after 60 s.
        TheStack.scoreCount = 3;
        var walker = Play.Find<AIMovement>("character").transform;
        Play.Run("wait 1");
        Assert.Equal(65, walker.localPosition.x, 0.1f);
        Play.Run("wait 59");
        for (int i = 1; i <= 6; i++) Assert.NotEqual(70, Math.Abs(Play.Find<Transform>("cloud" + i).localPosition.x));
    }

    [Fact]
    public void ACloudBeyond60IsLaunchedAgainTheOtherWay()
    {
        Play.Start("Game");
        TheStack.scoreCount = 3;
        var cloud = Play.Find<Transform>("cloud1");
        // First waits until cloud1 has left its starting x of -70. It is then moved to 61 and
        // followed frame by frame while x keeps growing. The loop ends on the first frame in which
        // x falls.
        for (int frame = 0; frame < 5000 && cloud.localPosition.x == -70; frame++) Play.Run("wait 0.02");
        cloud.localPosition = new Vector3(61, cloud.localPosition.y, 0);
        float x = 61;
        for (int frame = 0; frame < 5000 && cloud.localPosition.x >= x; frame++)
        {
            x = cloud.localPosition.x;
            Play.Run("wait 0.02");
        }
        // The cloud kept moving right past 61 and then turned back.
        Assert.True(cloud.localPosition.x < x && x > 61);
    }

    [Fact]
    public void TheCharacterTurnsAt30And123()
    {
        Play.Start("Game");
        var walker = Play.Find<AIMovement>("character");
        foreach (var (from, step, flip) in new[] { (123.05f, -0.1f, false), (29.95f, 0.1f, true) })
        {
            walker.transform.localPosition = new Vector3(from, -20, 0);
            // The first frame lets the character pass the turning point. The second frame measures
            // its step, which is 0.1 per frame, or 5 units a second at 0.02 s frames.
            Play.Run("wait 0.02");
            float x = walker.transform.localPosition.x;
            Play.Run("wait 0.02");
            Assert.Equal((step, flip), ((float)Math.Round(walker.transform.localPosition.x - x, 2), walker.GetComponent<SpriteRenderer>().flipX));
        }
    }
}
