/*
 * Runs a tower-stacking round. A block swings side to side above the tower, a click releases it,
 * and the frames that follow use collider contacts and heights to decide whether it landed, missed
 * or fell. Five child blocks are reused as a ring indexed by stackIndex. Static fields carry
 * score, coins and block count across scenes and share them with other scripts. Update drives
 * movement, scoring, combos and power-up buttons, while freezeBlock pins any block touching
 * another and pulls loose ones down. Progress goes to PlayerPrefs on pause, quit or scene change,
 * and Start caches components and reads it back before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TheStack : MonoBehaviour
{
    public GameObject dayBackground;
    public GameObject nightBackground;
    public GameObject snowParticle;
    public GameObject dayCity;
    public GameObject nightCity;
    public GameObject dayCloud;
    public GameObject tutorialText1;
    public GameObject tutorialText2;

    /// <summary>
    /// Static, so these values outlive this scene and are shared with other scripts; Start
    /// overwrites most of them from PlayerPrefs when saved keys exist. isStacked is true when no
    /// released block is still settling, and Update only swings and releases blocks while it is
    /// true and blockAmount is above zero.
    /// </summary>
    public static bool isStacked = true;
    public static int blockAmount = 15;
    public static int maxBlockAmount = 100;
    public static int coins = 100;
    public static int coinEarned;
    public static int coinSpend;
    /// <summary>
    /// Set true when a released block touches the block below after a miss; this class never sets
    /// it back to false.
    /// </summary>
    public static bool isExplosive;

    public GameObject settingPanel;
    public GameObject achivementPanel;
    public GameObject shopPanel;

    public AudioSource buttonSound;
    public AudioSource BGM;
    public AudioSource Explode;

    /// <summary>
    /// True while the landing text is meant to show after a good drop or the first road landing.
    /// </summary>
    public static bool stacked = false;
    public static bool isCombo = false;
    /// <summary>
    /// Speed tier chosen from scoreCount in Update and copied into blockSpeed every frame.
    /// </summary>
    public static float speedIncrease = 0;
    /// <summary>
    /// Whether the latest release counted. It is primed to true whenever isStacked holds, and
    /// cleared when the released block lands more than 13 units off the top block, which sends it
    /// to the miss branch in Update.
    /// </summary>
    public static bool addScore = false;


    /// <summary>
    /// Slot in theStack of the swinging block. The top placed block sits in the next slot and the
    /// one beneath it in the slot after, wrapping from 4 to 0, so the ring logic expects five
    /// children.
    /// </summary>
    public int stackIndex;
    public static int scoreCount;
    /// <summary>
    /// Y at which the swinging block rides: fixed for the first block, otherwise 50 above the top
    /// block. Saved as "high".
    /// </summary>
    public static float towerHeight = 0f;
    private float slowSpeed = 0.5f;
    public float blockSpeed = 0.5f;
    /// <summary>
    /// Phase fed to Mathf.Sin in MoveBlock; it is not saved, so it restarts at 0 on each load.
    /// </summary>
    private float blockTransition = 0f;

    /// <summary>
    /// Run of consecutive releases landing within 0.5 units of the top block's x; comboSystem turns
    /// it into bonus score.
    /// </summary>
    private int comboCount = 0;
    /// <summary>
    /// Swing amplitude, so the swinging block's x ranges from -30 to 30.
    /// </summary>
    private const float boundSize = 30f;

    public Text scoreText;
    public Text blockAmountText;
    public Text coinText;
    public Text animText;

    private GameObject[] theStack;
    /// <summary>
    /// Refreshed each Update from the block beneath the top one; saved only once scoreCount exceeds
    /// 2.
    /// </summary>
    public static Vector3 lastBlockPos;
    /// <summary>
    /// Top placed block's local position, refreshed at the end of every Update, so during the click
    /// step it still holds the previous frame's value.
    /// </summary>
    public Vector3 currBlockPos;
    /// <summary>
    /// Only used to carry the third block's saved position back into its slot in Start.
    /// </summary>
    private Vector3 thirdBlockPos;

    public GameObject towerBlock1, towerBlock2, towerBlock3, towerBlock4, towerBlock5;
    public GameObject road1, road2, road3;
    private Rigidbody2D rbBlock1, rbBlock2, rbBlock3, rbBlock4, rbBlock5;
    private BoxCollider2D colBlock1, colBlock2, colBlock3, colBlock4, colBlock5;
    private BoxCollider2D colRoad1, colRoad2, colRoad3, colCurrBlock, colLastBlock;

    /// <summary>
    /// Power-up flags. Only one can be started while the others are off, and each is cleared on the
    /// next release.
    /// </summary>
    private bool Freeze = false;
    private bool Slow = false;
    private bool Hints = false;

    public GameObject HintsBox;
    /// <summary>
    /// Set by stackBlock from the UI and consumed by the next Update; cleared whenever a release is
    /// not allowed.
    /// </summary>
    public bool clicked;

    public Button freezeButton, hintsButton, slowButton, garbageCarButton;

    private Animator currBlockAnim, textAnim;
    /// <summary>
    /// timer counts 50 frames of the fall sequence and textTimer 15 frames of landing text, while
    /// animTimer counts 1.2 seconds of the miss animation.
    /// </summary>
    private int timer = 50, textTimer = 15;
    private float animTimer = 1.2f;

    Vector2 dropVelocity, fixedVelocity;

    void Start()
    {
        // Theme 1 is used when none is saved; a value other than 1 or 2 leaves every theme object
        // as it was.
        if (PlayerPrefs.HasKey("theme"))
        {
            ThemeChange.themeChoose = PlayerPrefs.GetInt("theme");
        }
        else
        {
            ThemeChange.themeChoose = 1;
        }

        if (ThemeChange.themeChoose == 1)
        {
            dayBackground.SetActive(true);
            dayCity.SetActive(true);
            dayCloud.SetActive(true);

            nightBackground.SetActive(false);
            snowParticle.SetActive(false);
            nightCity.SetActive(false);
        }
        if (ThemeChange.themeChoose == 2)
        {
            dayBackground.SetActive(false);
            dayCity.SetActive(false);
            dayCloud.SetActive(false);

            nightBackground.SetActive(true);
            snowParticle.SetActive(true);
            nightCity.SetActive(true);
        }
        // freezeBlock forces these onto loose and settled blocks respectively.
        dropVelocity = new Vector2(0, -50);
        fixedVelocity = new Vector2(0, 0);
        textAnim = animText.GetComponent<Animator>();

        rbBlock1 = towerBlock1.GetComponent<Rigidbody2D>();
        rbBlock2 = towerBlock2.GetComponent<Rigidbody2D>();
        rbBlock3 = towerBlock3.GetComponent<Rigidbody2D>();
        rbBlock4 = towerBlock4.GetComponent<Rigidbody2D>();
        rbBlock5 = towerBlock5.GetComponent<Rigidbody2D>();

        colBlock1 = towerBlock1.GetComponent<BoxCollider2D>();
        colBlock2 = towerBlock2.GetComponent<BoxCollider2D>();
        colBlock3 = towerBlock3.GetComponent<BoxCollider2D>();
        colBlock4 = towerBlock4.GetComponent<BoxCollider2D>();
        colBlock5 = towerBlock5.GetComponent<BoxCollider2D>();

        colRoad1 = road1.GetComponent<BoxCollider2D>();
        colRoad2 = road2.GetComponent<BoxCollider2D>();
        colRoad3 = road3.GetComponent<BoxCollider2D>();

        // The children form the block ring; stackIndex starts at the last child, so a fresh round
        // swings that one.
        theStack = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            theStack[i] = transform.GetChild(i).gameObject;
        }
        stackIndex = transform.childCount - 1;

        if (PlayerPrefs.HasKey("coinEarned"))
        {
            coinEarned = PlayerPrefs.GetInt("coinEarned");
        }

        if (PlayerPrefs.HasKey("coinSpend"))
        {
            coinSpend = PlayerPrefs.GetInt("coinSpend");
        }
        // The "blockAmount" key marks a saved round, so score, coins, ring index and height are
        // read with it; without it the statics keep whatever they held.
        if (PlayerPrefs.HasKey("blockAmount"))
        {
            blockAmount = PlayerPrefs.GetInt("blockAmount");
            scoreCount = PlayerPrefs.GetInt("score");
            coins = PlayerPrefs.GetInt("coins");
            stackIndex = PlayerPrefs.GetInt("index");
            towerHeight = PlayerPrefs.GetFloat("high");
        }

        // Saved positions return to the slots they were taken from, relative to stackIndex: top
        // block at +1, the one below at +2, the third at +3, wrapping past 4. Example: stackIndex
        // 3 puts the current position in slot 4, the last in slot 0 and the third in slot 1.
        if (PlayerPrefs.HasKey("currPosX"))
        {
            currBlockPos.x = PlayerPrefs.GetFloat("currPosX");
            currBlockPos.y = PlayerPrefs.GetFloat("currPosY");
            if (stackIndex == 4)
            {
                theStack[0].transform.localPosition = currBlockPos;
            }
            else
            {
                theStack[stackIndex + 1].transform.localPosition = currBlockPos;
            }
        }

        if (PlayerPrefs.HasKey("lastPosX"))
        {
            lastBlockPos.x = PlayerPrefs.GetFloat("lastPosX");
            lastBlockPos.y = PlayerPrefs.GetFloat("lastPosY");
            if (stackIndex == 4)
            {
                theStack[1].transform.localPosition = lastBlockPos;
            }
            else if (stackIndex == 3)
            {
                theStack[0].transform.localPosition = lastBlockPos;
            }
            else
            {
                theStack[stackIndex + 2].transform.localPosition = lastBlockPos;
            }
        }
        if (PlayerPrefs.HasKey("3rdBlockX"))
        {
            thirdBlockPos.x = PlayerPrefs.GetFloat("3rdBlockX");
            thirdBlockPos.y = PlayerPrefs.GetFloat("3rdBlockY");
            if (stackIndex == 4)
            {
                theStack[2].transform.localPosition = thirdBlockPos;
            }
            else if (stackIndex == 3)
            {
                theStack[1].transform.localPosition = thirdBlockPos;
            }
            else if (stackIndex == 2)
            {
                theStack[0].transform.localPosition = thirdBlockPos;
            }
            else
            {
                theStack[stackIndex + 3].transform.localPosition = thirdBlockPos;
            }
        }
    }
    void Update()
    {
        // While sound is on, volume follows the slider value every frame; turning it off only
        // mutes and leaves volume alone.
        if (MainMenu.soundOn)
        {
            buttonSound.volume = volumeSetting.volume;
            BGM.volume = volumeSetting.volume;
            buttonSound.mute = false;
            BGM.mute = false;
        }
        if (!MainMenu.soundOn)
        {
            buttonSound.mute = true;
            BGM.mute = true;
        }

        // Escape closes the first open panel in the order shop, achievements, settings; with none
        // open it saves progress and returns to the Menu scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (shopPanel.active == true)
            {
                shopPanel.SetActive(false);
            }
            else if (achivementPanel.active == true)
            {
                AchievementList.setPref();
                achivementPanel.SetActive(false);
            }
            else if (settingPanel.active == true)
            {
                settingPanel.SetActive(false);
            }
            else
            {
                OnApplicationPause(true);
                setPlayerPref();
                SceneManager.LoadScene("Menu");
            }
            
        }

        // Later tests override earlier ones, so score 60 passes the 25 and 50 checks and ends at
        // 1.5. Scores of 125 and above give 2. While Slow is on, none apply and speedIncrease
        // keeps its last tier.
        if (scoreCount < 25 && !Slow)
        {
            speedIncrease = 1f;
        }
        if (scoreCount >= 25 && !Slow)
        {
            speedIncrease = 1.25f;
        }
        if (scoreCount >= 50 && !Slow)
        {
            speedIncrease = 1.5f;
        }
        if (scoreCount >= 75 && !Slow)
        {
            speedIncrease = 1.75f;
        }
        if (scoreCount >= 125 && !Slow)
        {
            speedIncrease = 2;
        }
        if (scoreCount >= 200 && !Slow)
        {
            speedIncrease = 2;
        }
        // Runs every frame, so any blockSpeed set by a power-up is replaced here; Freeze and Slow
        // take effect through their own branches in MoveBlock.
        blockSpeed = speedIncrease;

        if (scoreCount > 3)
        {
            garbageCarButton.interactable = true;
        }
        else
        {
            garbageCarButton.interactable = false;
        }

        // Each power-up needs its coin cost, more than 2 placed blocks, blocks left and no
        // power-up already active, which also stops the same one being bought twice.
        if (coins >= 100 && !Freeze && !Slow && scoreCount > 2 && blockAmount > 0 && !Hints)
        {
            hintsButton.interactable = true;
        }
        else
        {
            hintsButton.interactable = false;
        }

        if (coins >= 300 && !Hints && !Freeze && scoreCount > 2 && blockAmount > 0 && !Slow)
        {
            slowButton.interactable = true;
        }
        else
        {
            slowButton.interactable = false;
        }

        if (coins >= 500 && !Hints && !Slow && scoreCount > 2 && blockAmount > 0 && !Freeze)
        {
            freezeButton.interactable = true;
        }
        else
        {
            freezeButton.interactable = false;
        }

        // A click made while a block is still settling, or with no blocks left, is dropped rather
        // than queued.
        if (blockAmount == 0 || isStacked == false)
        {
            clicked = false;
        }

        blockAmountText.text = "Block Left : " + blockAmount.ToString() + "/" + maxBlockAmount;
        // Coin and score labels refresh only while no block is settling, so combo bonuses appear
        // once the drop resolves.
        if (isStacked)
        {
            coinText.text = "Coins : " + coins.ToString();
            scoreText.text = "Tower Stacked : " + scoreCount.ToString();
        }

        if (isStacked && blockAmount > 0)
        {
            MoveBlock();
            if (clicked)
            {
                // SpawnBlock steps stackIndex back, so theStack[stackIndex + 1] below now refers
                // to the block just released, while currBlockPos still holds the top block from
                // the previous frame.
                SpawnBlock();
                if (Slow)
                {
                    blockSpeed = speedIncrease;
                    Slow = false;
                }

                if (Freeze)
                {
                    blockSpeed = speedIncrease;
                    Freeze = false;
                }

                // After a hinted drop, the hint box is moved off its shown position and Hints is
                // cleared.
                if (Hints)
                {  

                    HintsBox.transform.position = new Vector3(currBlockPos.x + 12, towerHeight + 71.75f, -4.336746f);
                    Hints = false;
                }

                // The first two releases always score. After that, the released x must lie within
                // 13 of the top block's x; for example, a top at 5 scores a release at 17 but not
                // one at 19, which clears addScore.
                if (scoreCount < 2)
                {
                    coinEarned += 10;
                    coins += 10;
                    scoreCount++;
                }
                else if (stackIndex == 4)
                {
                    if (theStack[0].transform.localPosition.x > currBlockPos.x+13||
                        theStack[0].transform.localPosition.x < currBlockPos.x-13)
                    {
                        addScore = false;
                    }
                    else
                    {
                        addScore = true;
                        coinEarned += 10;
                        coins += 10;
                        scoreCount++;
                    }
                }
                else
                {
                    if (theStack[stackIndex + 1].transform.localPosition.x>currBlockPos.x+13|| 
                        theStack[stackIndex + 1].transform.localPosition.x < currBlockPos.x - 13)
                    {
                        addScore = false;
                    }
                    else
                    {
                        addScore = true;
                        coinEarned += 10;
                        coins += 10;
                        scoreCount++;
                    }
                }

                // A combo needs the released x strictly within 0.5 of the top block's x, so 5
                // against 5.4 counts and any miss resets the run to 0.
                if (stackIndex == 4)
                {
                    if (theStack[0].transform.localPosition.x + 0.5 > currBlockPos.x
                        && theStack[0].transform.localPosition.x - 0.5 < currBlockPos.x)
                    {
                        isCombo = true;
                        comboCount++;
                    }
                    else
                    {
                        isCombo = false;
                        comboCount = 0;
                    }
                }
                else
                {
                    if (theStack[stackIndex + 1].transform.localPosition.x + 0.5 > currBlockPos.x
                        && theStack[stackIndex + 1].transform.localPosition.x - 0.5 < currBlockPos.x)
                    {
                        isCombo = true;
                        comboCount++;
                    }
                    else
                    {
                        isCombo = false;
                        comboCount = 0;
                    }
                }

                // Adds any combo bonus, then consumes one block and sets isStacked false, which
                // stops swinging until a landing, miss or fall branch sets it true again.
                comboSystem();
                clicked = false;
                timer = 50;
                isStacked = false;
                blockAmount--;
                animTimer = 1.2f;
                textTimer = 15;

            }
            else
            {
                EndGame();
            }
        }
        // The first scored block is judged by towerBlock5's collider touching any road; the
        // landing text runs 15 frames before the next release is allowed.
        if (scoreCount == 1)
        {
            if (colBlock5.IsTouching(colRoad1) || colBlock5.IsTouching(colRoad2) || colBlock5.IsTouching(colRoad3))
            {
                stacked = true;
                addScore = true;
                textAnim.SetBool("playTextAnim", true);
                if (textTimer > 0)
                {
                    textTimer -= 1;
                }
                if (textTimer == 0)
                {
                    isStacked = true;
                    textTimer = 15;
                }
                
            }
        }

        // Picks the top block and the one beneath it from the ring position; for example,
        // stackIndex 3 gives the top in slot 4 and the one below in slot 0.
        if (stackIndex == 4)
        {
            currBlockAnim = theStack[0].GetComponent<Animator>();
            lastBlockPos = theStack[1].transform.localPosition;
            currBlockPos = theStack[0].transform.localPosition;
            colCurrBlock = theStack[0].GetComponent<BoxCollider2D>();
            colLastBlock = theStack[1].GetComponent<BoxCollider2D>();
        }
        if (stackIndex == 3)
        {
            currBlockAnim = theStack[4].GetComponent<Animator>();
            lastBlockPos = theStack[0].transform.localPosition;
            currBlockPos = theStack[4].transform.localPosition;
            colCurrBlock = theStack[4].GetComponent<BoxCollider2D>();
            colLastBlock = theStack[0].GetComponent<BoxCollider2D>();
        }
        if (stackIndex <=2)
        {
            currBlockAnim = theStack[stackIndex+1].GetComponent<Animator>();
            lastBlockPos = theStack[stackIndex + 2].transform.localPosition;
            currBlockPos = theStack[stackIndex + 1].transform.localPosition;
            colCurrBlock = theStack[stackIndex + 1].GetComponent<BoxCollider2D>();
            colLastBlock = theStack[stackIndex + 2].GetComponent<BoxCollider2D>();
        }

        if (scoreCount >= 2)
        {
            
            // On a miss the animation runs for 1.2 seconds of frame time. stackIndex++ then undoes
            // SpawnBlock's step, so the missed block becomes the swinging block again while
            // blockAmount stays reduced.
            if (colCurrBlock.IsTouching(colLastBlock)&&!addScore)
            {
                isExplosive = true;
                stacked = false;
                textAnim.SetBool("playTextAnim", false);
                currBlockAnim.SetBool("playAnim", true);
                if (animTimer > 0)
                {
                    animTimer -= Time.deltaTime;
                }

                if (animTimer <= 0)
                {
                    currBlockAnim.SetBool("playAnim", false);
                    stackIndex++;
                    if (stackIndex > 4)
                    {
                        stackIndex = 0;
                    }
                    isStacked = true;
                    animTimer = 1.2f;
                }
            }

            // A counted release that rests above the block below shows the landing text for 15
            // frames, then allows the next release.
            if (colCurrBlock.IsTouching(colLastBlock) &&currBlockPos.y>lastBlockPos.y && addScore)
            {
                stacked = true;
                textAnim.SetBool("playTextAnim", true);
                if (textTimer > 0)
                {
                    textTimer -= 1;
                }
                if (textTimer == 0)
                {
                    stacked = false;
                    isStacked = true;
                    textTimer = 15;
                }
            }


            // A block that ends level with or below the previous one has fallen off; the explosion
            // plays on the first of 50 frames, then the ring index steps back, wrapping from 4 to 0.
            if (currBlockPos.y <= lastBlockPos.y + 0.1f || currBlockPos.y == lastBlockPos.y)
            {
                if (timer == 50)
                {
                    Explode.Play();
                }
                textAnim.SetBool("playTextAnim", false);
                stacked = false;
                currBlockAnim.SetBool("playAnim", true);
                if (timer > 0)
                {
                    timer -= 1;
                }

                if (timer == 0)
                {
                    currBlockAnim.SetBool("playAnim", false);
                    stackIndex++;
                    if (stackIndex > 4)
                    {
                        stackIndex = 0;
                    }
                    
                    isStacked = true;
                    timer = 50;
                }
            }

        }
        // Once ready, animations stop and addScore is primed true so the next release is judged
        // afresh.
        if(isStacked)
        {
            textAnim.SetBool("playTextAnim", false);
            currBlockAnim.SetBool("playAnim", false);
            addScore = true;
        }
        

        // Runs every frame, so settled blocks stay pinned and loose ones keep being pushed down.
        freezeBlock();
    }
    void FixedUpdate()
    {
        // Tutorial text 1 shows for scores 0 to 3; text 2 shows only at score 4 and is left
        // untouched below that.
        if(scoreCount == 4)
        {
            tutorialText2.SetActive(true);
        }
        if(scoreCount >= 5)
        {
            tutorialText2.SetActive(false);
        }
        if (scoreCount <= 3)
        {
            tutorialText1.SetActive(true);
        }
        if (scoreCount >= 4)
        {
            tutorialText1.SetActive(false);
        }

        // Power-up purchases subtract fixed costs, so coins are floored at 0 here.
        if (coins <= 0)
        {
            coins = 0;
        }

        if(blockAmount >= maxBlockAmount)
        {
            blockAmount = maxBlockAmount;
        }
    }
    /// <summary>
    /// Positions theStack[stackIndex] every frame. Freeze pins it above the top block's x, and Slow
    /// swings it at slowSpeed; neither updates towerHeight. With a score below 2 the phase does not
    /// advance, so on a fresh load the block hangs at x = 0. Otherwise the phase advances by
    /// blockSpeed: at 1.5, one full swing from -30 to 30 and back takes about 2π/1.5 ≈ 4.2 seconds.
    /// </summary>
    private void MoveBlock()
    {
        if (Freeze)
        {
            blockTransition += Time.deltaTime * blockSpeed;
            theStack[stackIndex].transform.localPosition = new Vector3(currBlockPos.x, towerHeight, 0);
            theStack[stackIndex].transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (Slow)
        {
            blockTransition += Time.deltaTime * slowSpeed;
            theStack[stackIndex].transform.localPosition = new Vector3(Mathf.Sin(blockTransition) * boundSize, towerHeight, 0);
            theStack[stackIndex].transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if(scoreCount < 2)
        {
            blockTransition += Time.deltaTime * 0;
            if (scoreCount == 0)
            {
                towerHeight = -2.006424f;
            }
            else
            {
                towerHeight = currBlockPos.y + 50;
            }
            theStack[stackIndex].transform.localPosition = new Vector3(Mathf.Sin(blockTransition) * boundSize, towerHeight, 0);
            theStack[stackIndex].transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            blockTransition += Time.deltaTime * blockSpeed;
            if (scoreCount == 0)
            {
                towerHeight = -2.006424f;
            }
            else
            {
                towerHeight = currBlockPos.y + 50;
            }
            theStack[stackIndex].transform.localPosition = new Vector3(Mathf.Sin(blockTransition) * boundSize, towerHeight, 0);
            theStack[stackIndex].transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Steps the ring back one slot, so the released block becomes the new top and the next slot
    /// down starts swinging; -1 wraps to the last child.
    /// </summary>
    private void SpawnBlock()
    {
        stackIndex--;
        if (stackIndex > 4)
        {
            stackIndex = 0;
        }
        if (stackIndex < 0)
        {
            stackIndex = transform.childCount - 1;
        }
        theStack[stackIndex].transform.localEulerAngles = new Vector3(0, 0, 0);
    }
    private bool PlaceBlock()
    {
        return true;
    }

    private void EndGame()
    {

    }

    /// <summary>
    /// UI click handler; Update acts on the flag on its next frame if a release is allowed.
    /// </summary>
    public void stackBlock()
    {
        clicked = true;
    }

    /// <summary>
    /// Any block touching another block is frozen in place with zero gravity and velocity.
    /// Otherwise it is unconstrained apart from rotation, with gravity 5. Touching only a road does
    /// not count, so a block resting on a road alone stays unfrozen.
    /// </summary>
    private void freezeBlock()
    {
        if (colBlock1.IsTouching(colBlock2) || colBlock1.IsTouching(colBlock3) ||
            colBlock1.IsTouching(colBlock4) || colBlock1.IsTouching(colBlock5))
        {
            rbBlock1.constraints = RigidbodyConstraints2D.FreezeAll;
            rbBlock1.freezeRotation = true;
            rbBlock1.gravityScale = 0;
            rbBlock1.velocity = fixedVelocity;
            rbBlock1.mass = 5;
        }
        else
        {
            // The velocity is rewritten every frame, so a loose block's downward speed restarts
            // from 50 each time.
            rbBlock1.constraints = RigidbodyConstraints2D.None;
            rbBlock1.freezeRotation = true;
            rbBlock1.gravityScale = 5;
            rbBlock1.velocity = dropVelocity;
            rbBlock1.mass = 5;
        }

        if (colBlock2.IsTouching(colBlock1) || colBlock2.IsTouching(colBlock3) ||
            colBlock2.IsTouching(colBlock4) || colBlock2.IsTouching(colBlock5))
        {
            rbBlock2.constraints = RigidbodyConstraints2D.FreezeAll;
            rbBlock2.freezeRotation = true;
            rbBlock2.gravityScale = 0;
            rbBlock2.velocity = fixedVelocity;
            rbBlock2.mass = 5;
        }
        else
        {
            rbBlock2.constraints = RigidbodyConstraints2D.None;
            rbBlock2.freezeRotation = true;
            rbBlock2.gravityScale = 5;
            rbBlock2.velocity = dropVelocity;
            rbBlock2.mass = 5;
        }

        if (colBlock3.IsTouching(colBlock1) || colBlock3.IsTouching(colBlock2) ||
            colBlock3.IsTouching(colBlock4) || colBlock3.IsTouching(colBlock5))
        {
            rbBlock3.constraints = RigidbodyConstraints2D.FreezeAll;
            rbBlock3.freezeRotation = true;
            rbBlock3.gravityScale = 0;
            rbBlock3.velocity = fixedVelocity;
            rbBlock3.mass = 5;
        }
        else
        {
            rbBlock3.constraints = RigidbodyConstraints2D.None;
            rbBlock3.freezeRotation = true;
            rbBlock3.gravityScale = 5;
            rbBlock3.velocity = dropVelocity;
            rbBlock3.mass = 5;
        }

        if (colBlock4.IsTouching(colBlock1) || colBlock4.IsTouching(colBlock2) ||
            colBlock4.IsTouching(colBlock3) || colBlock4.IsTouching(colBlock5))
        {
            rbBlock4.constraints = RigidbodyConstraints2D.FreezeAll;
            rbBlock4.freezeRotation = true;
            rbBlock4.gravityScale = 0;
            rbBlock4.velocity = fixedVelocity;
            rbBlock4.mass = 5;
        }
        else
        {
            rbBlock4.constraints = RigidbodyConstraints2D.None;
            rbBlock4.freezeRotation = true;
            rbBlock4.gravityScale = 5;
            rbBlock4.velocity = dropVelocity;
            rbBlock4.mass = 5;
        }

        if (colBlock5.IsTouching(colBlock1) || colBlock5.IsTouching(colBlock2) ||
            colBlock5.IsTouching(colBlock3) || colBlock5.IsTouching(colBlock4))
        {
            rbBlock5.constraints = RigidbodyConstraints2D.FreezeAll;
            rbBlock5.freezeRotation = true;
            rbBlock5.gravityScale = 0;
            rbBlock5.velocity = fixedVelocity;
            rbBlock5.mass = 5;
        }
        else
        {
            rbBlock5.constraints = RigidbodyConstraints2D.None;
            rbBlock5.freezeRotation = true;
            rbBlock5.gravityScale = 5;
            rbBlock5.velocity = dropVelocity;
            rbBlock5.mass = 5;
        }

    }

    /// <summary>
    /// Bonus on top of the base point from Update: a run of 3 to 5 adds 10 coins and 1 score ("+
    /// 2"), and a run of 6 or more adds 15 coins and 2 score ("+ 3"). Update ignores the returned
    /// score.
    /// </summary>
    private int comboSystem()
    {
        if (comboCount >= 6)
        {
            coinEarned += 15;
            coins += 15;
            scoreCount += 2;
            animText.text = "+ 3";
        }
        else if (comboCount >= 3)
        {
            coinEarned += 10;
            coins += 10;
            scoreCount ++;
            animText.text = "+ 2";
        }
        else
        {
            animText.text = "+ 1";
        }
        return scoreCount;
    }

    /// <summary>
    /// Coin sufficiency comes from the button's interactable state set in Update, and FixedUpdate
    /// floors coins at 0. Freeze lasts until the next release, pinning the swinging block above the
    /// top block.
    /// </summary>
    public void powerUpFreeze()
    {
        if (!Slow && !Hints)
        {
            freezeButton.interactable = false;
            coinSpend += 500;
            coins -= 500;
            blockSpeed = 0;
            Freeze = true;
        }
    }

    /// <summary>
    /// Slow stops the score-based speed tiers and swings the block at slowSpeed until the next
    /// release.
    /// </summary>
    public void powerUpSlow()
    {
        if (!Freeze && !Hints)
        {
            slowButton.interactable = false;
            coinSpend += 300;
            coins -= 300;
            blockSpeed = slowSpeed;
            Slow = true;
        }
    }

    /// <summary>
    /// Places HintsBox beside the top block's x, offset by 12, above the swing height; it stays
    /// there until the next release moves it.
    /// </summary>
    public void powerUpHints()
    {
        if (!Freeze && !Slow)
        {
            freezeButton.interactable = false;
            coinSpend += 100;
            coins -= 100;
            HintsBox.transform.position = new Vector3(currBlockPos.x+12, towerHeight+51.2f, 4.336746f);
            Hints = true;
        }
    }

    /// <summary>
    /// Progress is saved before leaving the scene, so Start can restore the round on return.
    /// </summary>
    public void garbageCarManagement()
    {
        buttonSound.Play();
        OnApplicationPause(true);
        setPlayerPref();
        SceneManager.LoadScene("GarbageCarManagement");
    }

    private void OnApplicationQuit()
    {
        setPlayerPref();
    }
    /// <summary>
    /// The pause flag is ignored; pausing and resuming both save everything.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        setPlayerPref();
    }
    /// <summary>
    /// Saves all round state. The last position is saved only once scoreCount exceeds 2 and the
    /// third once it exceeds 3, so earlier saves keep older values for those keys. The third
    /// block's slot uses the same +3 ring mapping as Start; for example, stackIndex 3 reads slot 1.
    /// </summary>
    void setPlayerPref()
    {
        AchievementList.setPref();
        PlayerPrefs.SetFloat("volume", volumeSetting.volume);
        PlayerPrefs.SetFloat("high", towerHeight);
        PlayerPrefs.SetInt("coinEarned", coinEarned);
        PlayerPrefs.SetInt("coinSpend", coinSpend);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("index", stackIndex);
        PlayerPrefs.SetInt("blockAmount", blockAmount);
        PlayerPrefs.SetInt("score", scoreCount);
        PlayerPrefs.SetFloat("currPosX", currBlockPos.x);
        PlayerPrefs.SetFloat("currPosY", currBlockPos.y);
        if(scoreCount > 2)
        {
            PlayerPrefs.SetFloat("lastPosX", lastBlockPos.x);
            PlayerPrefs.SetFloat("lastPosY", lastBlockPos.y);
        }
        if (scoreCount>3)
        {

            if (stackIndex == 4)
            {
                PlayerPrefs.SetFloat("3rdBlockX", theStack[2].transform.localPosition.x);
                PlayerPrefs.SetFloat("3rdBlockY", theStack[2].transform.localPosition.y);
            }
            else if (stackIndex == 3)
            {
                PlayerPrefs.SetFloat("3rdBlockX", theStack[1].transform.localPosition.x);
                PlayerPrefs.SetFloat("3rdBlockY", theStack[1].transform.localPosition.y);
            }
            else if (stackIndex == 2)
            {
                PlayerPrefs.SetFloat("3rdBlockX", theStack[0].transform.localPosition.x);
                PlayerPrefs.SetFloat("3rdBlockY", theStack[0].transform.localPosition.y);
            }
            else
            {
                PlayerPrefs.SetFloat("3rdBlockX", theStack[stackIndex + 3].transform.localPosition.x);
                PlayerPrefs.SetFloat("3rdBlockY", theStack[stackIndex + 3].transform.localPosition.y);
            }
        }
        PosttoLeaderboard();
    }
    public void settingButton()
    {
        settingPanel.SetActive(true);
    }

    public void achievementButton()
    {
        achivementPanel.SetActive(true);
    }

    public void shopButton()
    {
        shopPanel.SetActive(true);
    }

    public void PosttoLeaderboard()
    {
        long m_score;
        // Any int's decimal text parses as a long, so the score is always posted.
        if (long.TryParse(scoreCount.ToString(), out m_score))
        {
            Leaderboard.PostToLeaderboard(m_score);
        }
    }

    /// <summary>
    /// Saves first. Without a network connection it loads the NetworkConnection scene; otherwise it
    /// posts the score and opens the leaderboard UI.
    /// </summary>
    public void ShowLeaderBoard()
    {
        setPlayerPref();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SceneManager.LoadScene("NetworkConnection");
        }
        else
        {
            OnApplicationPause(true);
            PosttoLeaderboard();
            Leaderboard.ShowLeaderboardUI();
        }
    }

    public void closeShop()
    {
        shopPanel.SetActive(false);
    }

    public void closeSetting()
    {
        settingPanel.SetActive(false);
    }

    /// <summary>
    /// Stores achievement state before hiding the panel, the same as the Escape path in Update.
    /// </summary>
    public void closeAchievement()
    {
        AchievementList.setPref();
        achivementPanel.SetActive(false);
    }

    /// <summary>
    /// Hands the purchase to the IAPManager singleton.
    /// </summary>
    public void purchase1000Coins()
    {
        IAPManager.Instance.Buy1000Coins();
    }
}
