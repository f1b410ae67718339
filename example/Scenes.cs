/*
 * Register fills Engine.scenes with one builder per scene name, and Engine.LoadScene clears the
 * previous objects before calling the builder. Each builder creates GameObjects through the
 * helpers at the end (Obj, Add, Label, Tap) and stores references in the scripts' fields. Numbered
 * fields are set by reflection through Wire, and numbered click handlers are bound by name through
 * Click, so a script member renamed without updating these strings fails while the scene is being
 * built. Panels are created inactive, which keeps their children out of taps and out of the frame
 * loop until a script activates the panel.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part that the editor's scene files play in Unity: builds each scene's objects in
/// code, wires the scripts' public fields as the Inspector would and each button's click.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["NetworkConnection"] = NetworkConnection;
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Game"] = Game;
        // LoadingScene builds no objects of its own; it only requests Game, which SceneManager
        // loads at the end of the next frame.
        Engine.scenes["LoadingScene"] = () => SceneManager.LoadScene("Game");
        Engine.scenes["GarbageCarManagement"] = GarbageCarManagement;
        Engine.scenes["PlayerRank"] = PlayerRank;
    }

    static void NetworkConnection()
    {
        // One label is shared by InternetAccess and Leaderboard, so whichever writes last decides
        // the error shown.
        var errorText = Label("errorText");
        Add<InternetAccess>("InternetAccess").errorText = errorText;
        Add<Leaderboard>("Leaderboard").errorText = errorText;
        var connection = Add<ErrorConnection>("ErrorConnection");
        connection.wifiLogo = Obj("wifiLogo");
        connection.retryText = Label("retryText");
        connection.retryButton = Tap("retryButton", connection.RetryButton).gameObject;
        // The retry button starts hidden, so "tap retryButton" is refused until ErrorConnection
        // activates it.
        connection.retryButton.SetActive(false);
    }

    static void Menu()
    {
        Add<MainMenu>("MainMenu");
        Add<ThemeChange>("ThemeChange");
    }

    static void Game()
    {
        var camera = Add<Camera>("Main Camera");
        // The camera sits at z -10, in front of objects placed at z 0.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<CameraController>();
        var stack = Add<TheStack>("TheStack");
        foreach (var name in new[] { "dayBackground", "nightBackground", "snowParticle", "dayCity", "nightCity", "dayCloud", "tutorialText1", "tutorialText2", "HintsBox" })
        {
            // Wire looks up a public field by exact name; a missing name makes GetField return
            // null and the SetValue call throw, and a value of the wrong type throws
            // ArgumentException.
            Wire(stack, name, Obj(name));
        }
        for (int i = 1; i <= 5; i++)
        {
            // Blocks are children of TheStack, so their localPosition is relative to the stack;
            // with height 20 and centre y -2.006424, each bottom lies at -12.006424, flush with
            // the road tops.
            var block = Obj("towerBlock" + i, stack.gameObject);
            block.transform.localPosition = new Vector3(0, -2.006424f, 0);
            var body = block.AddComponent<Rigidbody2D>();
            // FreezeAll with zero gravity keeps each block still until a script changes its
            // constraints.
            body.constraints = RigidbodyConstraints2D.FreezeAll;
            body.gravityScale = 0;
            block.AddComponent<BoxCollider2D>().size = new Vector2(26, 20);
            block.AddComponent<Animator>();
            var effects = block.AddComponent<BlockCollision>();
            // The sounds and particle systems are children of their block, so hiding the block
            // also hides them.
            effects.stackedEffect = Add<AudioSource>("stackedEffect" + i, block);
            effects.explodeSound = Add<AudioSource>("explodeSound" + i, block);
            effects.comboEffect = Add<ParticleSystem>("comboEffect" + i, block);
            effects.coinsEffect = Add<ParticleSystem>("coinsEffect" + i, block);
            Wire(stack, "towerBlock" + i, block);
        }
        for (int i = 1; i <= 3; i++)
        {
            // Road tops at -12.006424, road1 under the tower from x -60 to 60, the others beside it.
            var road = Add<BoxCollider2D>("road" + i);
            road.size = new Vector2(120, 10);
            // With width 120, road2 spans x -180 to -60 and road3 spans 60 to 180, so the three
            // roads form one unbroken floor from -180 to 180.
            road.transform.localPosition = new Vector3(i == 1 ? 0 : i == 2 ? -120 : 120, -17.006424f, 0);
            Wire(stack, "road" + i, road.gameObject);
        }
        stack.buttonSound = Add<AudioSource>("buttonSound");
        stack.BGM = Add<AudioSource>("BGM");
        stack.Explode = Add<AudioSource>("Explode");
        stack.scoreText = Label("scoreText");
        stack.blockAmountText = Label("blockAmountText");
        stack.coinText = Label("coinText");
        stack.animText = Label("animText");
        stack.animText.gameObject.AddComponent<Animator>();
        // This button is not stored in any field; it exists only so that "tap stack" calls
        // stackBlock.
        Tap("stack", stack.stackBlock);
        stack.hintsButton = Tap("hintsButton", stack.powerUpHints);
        stack.slowButton = Tap("slowButton", stack.powerUpSlow);
        stack.freezeButton = Tap("freezeButton", stack.powerUpFreeze);
        stack.garbageCarButton = Tap("garbageCarButton", stack.garbageCarManagement);
        Tap("settings", stack.settingButton);
        Tap("achievements", stack.achievementButton);
        Tap("shop", stack.shopButton);
        Tap("leaderboard", stack.ShowLeaderBoard);

        // Created inactive, so its children fail activeInHierarchy and cannot be tapped or slid
        // until the panel is shown.
        stack.settingPanel = Obj("settingPanel", null, false);
        var slider = Add<Slider>("volume", stack.settingPanel);
        // volumeSetting is a root object outside the panel, so it stays active and receives frames
        // while the panel is hidden.
        var volume = Add<volumeSetting>("volumeSetting");
        volume.slider = slider;
        slider.onValueChanged.AddListener(volume.setVolume);
        Tap("closeSettings", stack.closeSetting, stack.settingPanel);

        stack.achivementPanel = Obj("achivementPanel", null, false);
        var list = Add<AchievementList>("AchievementList", stack.achivementPanel);
        for (int i = 1; i <= 5; i++)
        {
            Wire(list, "progress" + i, Label("progress" + i, stack.achivementPanel));
            // Click binds achievement1 to achievement5 by name, and each button gets a "Collect"
            // label as its child.
            var button = Tap("buttonA" + i, Click(list, "achievement" + i), stack.achivementPanel);
            Wire(list, "buttonA" + i, button);
            Wire(list, "buttonA" + i + "Text", Label("buttonA" + i + "Text", button.gameObject, "Collect"));
        }
        list.collectedSound = Add<AudioSource>("collectedSound", stack.achivementPanel);
        Tap("closeAchievements", stack.closeAchievement, stack.achivementPanel);

        stack.shopPanel = Obj("shopPanel", null, false);
        Tap("buy1000", stack.purchase1000Coins, stack.shopPanel);
        Tap("closeShop", stack.closeShop, stack.shopPanel);
        Add<IAPManager>("IAPManager");

        var clouds = Add<CloudMovement>("clouds");
        clouds.TheStack = stack;
        clouds.mainCamera = camera;
        // Odd clouds start at x -70 and even ones at 70, all at y 100, as children of the clouds
        // object: cloud1 at -70, cloud2 at 70.
        for (int i = 1; i <= 6; i++)
        {
            Obj("cloud" + i, clouds.gameObject).transform.localPosition = new Vector3(i % 2 == 0 ? 70 : -70, 100, 0);
        }
        var walker = Add<SpriteRenderer>("character");
        walker.transform.localPosition = new Vector3(60, -20, 0);
        // The character sits at (60, -20), and AIMovement reads the stack through its theStack
        // field.
        walker.gameObject.AddComponent<AIMovement>().theStack = stack;
    }

    static void GarbageCarManagement()
    {
        var car = Add<GarbageCarTime>("GarbageCarTime");
        // The three arrays are parallel by index: button3 calls threeMinutes and shows "3
        // Minutes", and so on through button150, so their lengths and order must match.
        string[] buttons = { "button3", "button30", "button60", "button90", "button120", "button150" };
        string[] clicks = { "threeMinutes", "thirtyMinutes", "oneHour", "ninetyMinutes", "twoHours", "twoAndHalfHours" };
        string[] labels = { "3 Minutes", "30 Minutes", "1 Hours", "1 Hours 30 Minuts", "2 Hours", "2 Hours 30 Minuts" };
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = Tap(buttons[i], Click(car, clicks[i]));
            Wire(car, buttons[i], button);
            Wire(car, buttons[i] + "Text", Label(buttons[i] + "Text", button.gameObject, labels[i]));
        }
        car.collectButton = Tap("collectButton", car.collectBlock);
        car.collectButtonText = Label("collectButtonText", car.collectButton.gameObject);
        car.remainingTime = Label("remainingTime");
        car.coinsText = Label("coinsText");
        car.BlockExceedAlert = Add<Image>("BlockExceedAlert");
        car.BlockExceedAlert.gameObject.AddComponent<Animator>();
        car.blockCollectMsg = Add<Image>("blockCollectMsg");
        car.blockCollectMsg.gameObject.AddComponent<Animator>();
        car.blockCollected = Add<AudioSource>("blockCollected");
        car.unableCollect = Add<AudioSource>("unableCollect");
        car.buttonClick = Add<AudioSource>("buttonClick");
        // Only the ads button's GameObject is kept, so the script can show or hide it but does not
        // hold the Button itself.
        car.adsButton = Tap("adsButton", car.showAds).gameObject;
        Tap("back", car.backButton);
    }

    static void PlayerRank()
    {
        var rank = Add<GetPlayerRank>("GetPlayerRank");
        rank.playerName = Label("playerName");
        rank.playerScore = Label("playerScore");
        rank.playerCoins = Label("playerCoins");
        rank.playerRanking = Label("playerRanking");
        rank.playerPic = Add<Image>("playerPic");
        rank.dailyRewardButton = Tap("dailyRewardButton", rank.dailyRewards);
        rank.dailyButtonText = Label("dailyButtonText", rank.dailyRewardButton.gameObject);
        rank.rankingRewardButton = Tap("rankingRewardButton", rank.collectRankButton);
        rank.soundEffect = Add<AudioSource>("soundEffect");
        Tap("back", rank.backButton);
    }

    /// <summary>
    /// The parent is set before SetActive, so an object created under an inactive panel is already
    /// hidden in the hierarchy; a null parent leaves it at the root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.SetActive(active);
        return obj;
    }

    /// <summary>
    /// Each component gets its own new GameObject, so every Add creates one more object in
    /// Engine.objects.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// Text defaults to empty, and the scripts fill it in when they run.
    /// </summary>
    static Text Label(string name, GameObject parent = null, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The click delegate is added as a listener and runs only when onClick is invoked, for example
    /// by the tap command.
    /// </summary>
    static Button Tap(string name, UnityAction click, GameObject parent = null)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>A field or a click that the script names with a number or a duration.</summary>
    static void Wire(object script, string field, object value) => script.GetType().GetField(field).SetValue(script, value);
    /// <summary>
    /// Binds a public or private instance method by name to UnityAction; CreateDelegate throws
    /// ArgumentException if the method is missing or has parameters.
    /// </summary>
    static UnityAction Click(object script, string method) => (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), script, method);
}
