/*
 * Plays the Game scene through Play.Drop and command lines, checking score, coins, blocks left,
 * tower layout, combos, power-ups, panels, saving, theme and volume. Play.Drop waits until the
 * swinging block sits at the asked offset from the block beneath, taps, and then lets the drop
 * settle. The outcome is read from TheStack statics, Text fields, button interactable flags, the
 * "show" listing and PlayerPrefs. Two tests pass a temporary file to Play.Start so that stored
 * prefs survive a restart of the program.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The Game scene: stacking, combos, power-ups, panels, saves, theme and volume.</summary>
public class StackTests
{
    [Fact]
    public void TapsStackTheTowerRoundTheRingOfFiveBlocksAndTheCameraFollows()
    {
        Play.Start("Game");
        Play.Drop();
        Play.Drop();
        // Two aligned drops score 1 each. Each of the four drops off by 5 scores 1 more, which
        // makes 6 points from 6 of the 15 blocks, leaving 9.
        foreach (var offset in new[] { 5f, -5f, 5f, -5f }) Play.Drop(offset);
        var screen = Play.Run("show");
        Assert.Equal("Tower Stacked : 6", Play.Text("scoreText"));
        Assert.Equal("Coins : 160", Play.Text("coinText"));
        Assert.Equal("Block Left : 9/100", Play.Text("blockAmountText"));
        // The five tower blocks are reused round a ring, and each landed block sits 20 units below
        // the next. towerBlock4 is the swinging one, above the top.
        foreach (var (block, y) in new[] { ("towerBlock3", "37.99"), ("towerBlock2", "57.99"), ("towerBlock1", "77.99"), ("towerBlock5", "97.99") })
        {
            Assert.Matches(block + @" at \(-?\d+\.\d\d, " + y + @"\)", screen);
        }
        Assert.Matches("towerBlock4 at .*, 147.99", screen);
        Assert.Contains("coinsEffect", screen);
        // The camera ends 30 units above the swinging block's 147.99, at z -10.
        Assert.Equal(177.99f, Camera.main.transform.position.y, 0.01f);
        Assert.Equal(-10, Camera.main.transform.position.z);
    }

    [Fact]
    public void ALaterDropScoresWithin13OfTheBlockBeneathLandsOnTheEdgeTo26AndFallsPastBeyond()
    {
        Play.Start("Game");
        Play.Drop();
        Play.Drop();
        // An offset of 12 is within 13, so it scores. This makes 3 points and 130 coins, with 12
        // blocks left.
        Play.Drop(12);
        Assert.Equal((3, 130, 12), (TheStack.scoreCount, TheStack.coins, TheStack.blockAmount));
        var stack = Play.Find<TheStack>("TheStack");
        int index = stack.stackIndex;
        // An offset of -20 is within 26, so the block lands on the edge. It uses a block but
        // scores nothing, keeps stackIndex and sets isExplosive.
        Play.Drop(-20);
        Assert.Equal((3, 130, 11, index), (TheStack.scoreCount, TheStack.coins, TheStack.blockAmount, stack.stackIndex));
        Assert.True(TheStack.isExplosive);
        // An offset of -27 is beyond 26, so the block falls past and explodes once. This also
        // costs a block without scoring.
        Play.Drop(-27);
        Assert.Equal((3, 130, 10, index), (TheStack.scoreCount, TheStack.coins, TheStack.blockAmount, stack.stackIndex));
        Assert.Matches(@"Explode x1\b", Play.Run("show"));
    }

    [Fact]
    public void WithNoBlocksLeftATapDropsNothing()
    {
        Play.Start("Game");
        // With zero blocks left, a tap must not drop anything or score.
        TheStack.blockAmount = 0;
        Play.Run("tap stack", "wait 2");
        Assert.Equal(0, TheStack.scoreCount);
    }

    [Fact]
    public void TheSwingSpeedsUpFromScore25()
    {
        Play.Start("Game");
        // The swing speed is read one frame after each score is set: 1 at 24 and 1.25 from 25.
        TheStack.scoreCount = 24;
        Play.Run("wait 0.02");
        Assert.Equal(1f, Play.Find<TheStack>("TheStack").blockSpeed);
        TheStack.scoreCount = 25;
        Play.Run("wait 0.02");
        Assert.Equal(1.25f, Play.Find<TheStack>("TheStack").blockSpeed);
    }

    [Fact]
    public void ThreeAlignedDropsInARowGivePlus2AndSixGivePlus3()
    {
        Play.Start("Game");
        Play.Drop();
        Play.Drop();
        Play.Drop();
        // The third aligned drop in a row scores 2, so the total is 1 + 1 + 2 = 4.
        Assert.Equal(("+ 2", 4, 140), (Play.Text("animText"), TheStack.scoreCount, TheStack.coins));
        Play.Drop();
        Play.Drop();
        Play.Drop();
        Assert.Equal(("+ 3", 11, 205), (Play.Text("animText"), TheStack.scoreCount, TheStack.coins));
    }

    [Fact]
    public void EachPowerUpIsOnOnlyWithItsCoinsAScoreAbove2BlocksLeftAndNoOtherRunning()
    {
        Play.Start("Game");
        TheStack.coins = 1000;
        Play.Run("wait 0.02");
        // At score 0 even 1000 coins light no power-up.
        Assert.Equal("000", Play.Lit("hintsButton", "slowButton", "freezeButton"));
        TheStack.scoreCount = 3;
        // The thresholds show the costs: hints 100, slow 300, freeze 500.
        foreach (var (coins, on) in new[] { (99, "000"), (100, "100"), (300, "110"), (500, "111") })
        {
            TheStack.coins = coins;
            Play.Run("wait 0.02");
            Assert.Equal(on, Play.Lit("hintsButton", "slowButton", "freezeButton"));
        }
        // No blocks left turns every power-up off.
        TheStack.blockAmount = 0;
        Play.Run("wait 0.02");
        Assert.Equal("000", Play.Lit("hintsButton", "slowButton", "freezeButton"));
        TheStack.blockAmount = 15;
        Play.Run("wait 0.02", "tap hintsButton");
        // A hint takes 100 of the 500 coins and counts it as spent. While it runs, the other two
        // stay off.
        Assert.Equal((400, 100), (TheStack.coins, TheStack.coinSpend));
        Assert.False(Play.On("slowButton") || Play.On("freezeButton"));
    }

    [Fact]
    public void SlowAndFreezeLastOneDrop()
    {
        Play.Start("Game");
        Play.Drop();
        Play.Drop();
        Play.Drop();
        TheStack.coins = 1000;
        var stack = Play.Find<TheStack>("TheStack");
        Play.Run("wait 0.02", "tap slowButton");
        // Slow costs 300, taking 1000 to 700, and turns the other power-ups off.
        Assert.Equal(700, TheStack.coins);
        Assert.False(Play.On("hintsButton") || Play.On("freezeButton"));
        Play.Drop(5);
        // Slow ends with the next drop, which earns 10 and leaves 710.
        Assert.True(Play.On("hintsButton") && Play.On("freezeButton"));
        Play.Run("tap freezeButton", "wait 1");
        // Freeze costs 500, which leaves 210.
        Assert.Equal(210, TheStack.coins);
        Assert.False(Play.On("hintsButton"));
        // While frozen, the swinging block stays at currBlockPos.
        Assert.Equal(stack.currBlockPos.x, stack.transform.GetChild(stack.stackIndex).localPosition.x);
        Play.Run("tap stack", "wait 3");
        Assert.True(Play.On("hintsButton"));
    }

    [Fact]
    public void EscapeClosesTheTopmostPanelThenSavesAndGoesToMenu()
    {
        Play.Start("Game");
        // The three panels are opened in order, and each Escape closes the one opened last.
        Play.Run("tap settings", "tap achievements", "tap shop");
        foreach (var panel in new[] { "shopPanel", "achivementPanel", "settingPanel" })
        {
            Play.Run("key escape");
            Assert.False(Play.Find<Transform>(panel).gameObject.activeSelf);
        }
        Assert.Equal("Game", Engine.sceneName);
        Play.Run("key escape");
        Assert.Equal("Menu", Engine.sceneName);
        // The fourth Escape saves and goes to the Menu. With no drops made, 15 blocks are saved.
        Assert.Equal(15, PlayerPrefs.GetInt("blockAmount"));
    }

    [Fact]
    public void ASavedRunComesBackAfterANewStartOfTheProgram()
    {
        var file = Path.GetTempFileName();
        Play.Start("Game", file);
        // Drops at offsets 0, 0, 4, 4 and 4 score 5 with 10 blocks left. The next lines take the
        // five block lines of the listing.
        for (int i = 0; i < 5; i++) Play.Drop(i < 2 ? 0 : 4);
        int index = Play.Find<TheStack>("TheStack").stackIndex;
        var blocks = Play.Run("show").Split("\n")[1..6];
        Play.Run("quit");
        // Starting again with the same file reloads the stored run.
        Play.Start("Game", file);
        File.Delete(file);
        var screen = Play.Run("show");
        Assert.Equal((5, 150, 10, index), (TheStack.scoreCount, TheStack.coins, TheStack.blockAmount, Play.Find<TheStack>("TheStack").stackIndex));
        // Only the first three block lines are compared.
        foreach (var block in blocks[..3]) Assert.Contains(block, screen);
    }

    [Fact]
    public void ARunSavedAfterTheFirstDropGoesOnFromThere()
    {
        Play.Start("Game");
        Play.Drop();
        var log = new StringWriter();
        System.Console.SetError(log);
        // Saving after one drop and reloading must let the next drop run without an exception.
        Play.Run("key escape", "scene Game");
        Play.Drop();
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal((2, 13), (TheStack.scoreCount, TheStack.blockAmount));
        // The second block lands at 17.99, one 20-unit step below the first block's 37.99.
        Assert.Contains("towerBlock4 at (0.00, 17.99)", Play.Run("show"));
    }

    [Fact]
    public void Theme2ShowsTheNightSceneryAndHidesTheDay()
    {
        Play.Start("Game");
        // The theme is stored before reloading the scene, which reads it on load.
        PlayerPrefs.SetInt("theme", 2);
        Play.Run("scene Game");
        Assert.True(Play.Find<Transform>("nightBackground").gameObject.activeSelf);
        Assert.False(Play.Find<Transform>("dayBackground").gameObject.activeSelf);
    }

    [Fact]
    public void TheMusicStartsAtFullVolumeTheSliderSetsItAndASavedVolumeComesBack()
    {
        var file = Path.GetTempFileName();
        Play.Start("Game", file);
        var music = Play.Find<AudioSource>("BGM");
        Assert.Equal((1f, false), (music.volume, music.mute));
        // soundOn is cleared first, so the assert can show that moving the slider turns it back
        // on.
        MainMenu.soundOn = false;
        Play.Run("tap settings", "slide volume 0.4", "wait 0.02");
        Assert.True(MainMenu.soundOn);
        Assert.Equal((0.4f, false), (music.volume, music.mute));
        Play.Run("tap closeSettings", "key escape", "quit");
        // The temporary file carries the stored 0.4 volume into the new start.
        Play.Start("Game", file);
        File.Delete(file);
        Assert.Equal(0.4f, Play.Find<AudioSource>("BGM").volume);
    }
}
