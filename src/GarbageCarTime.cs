/*
 * Sells timed deliveries of blocks for coins: the player pays for one of six countdowns (180 to
 * 9000 seconds), and once it runs out the player can collect 1 to 50 blocks. Start loads coins,
 * blocks, the countdown and the slot in progress from PlayerPrefs, then takes off the wall-clock
 * time passed since "lastOnline". Update ticks the countdown down, shows it and switches buttons
 * on or off. The buy methods start a wait, collectBlock pays it out, and setPlayerPref writes
 * everything back. The buy, collect and reward methods all branch on buttonClicked and isWaiting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class GarbageCarTime : MonoBehaviour {


	/// <summary>
	/// Filled each frame in Update from timer, and only used to build displayTime.
	/// </summary>
	private float Hours, Minutes, Seconds;
	private float totalSeconds;



	/// <summary>
	/// currentTime and oldTime are set in Start. timeDifferences is set again whenever the app
	/// resumes from pause.
	/// </summary>
	public static DateTime currentTime;
	public static DateTime oldTime;
	public static TimeSpan timeDifferences;
	/// <summary>
	/// Seconds left on the running countdown; 0 or less means it has finished or none is running.
	/// Saved under "timer".
	/// </summary>
	private float timer = 0;
	private string displayTime;
	/// <summary>
	/// 1 from a purchase until a successful collect; while it is 1, Update disables all six buy
	/// buttons. Otherwise 0.
	/// </summary>
	private int isWaiting;


	public Button button3, button30, button60, button90, button120, button150, collectButton;
	public Text button3Text, button30Text, button60Text, button90Text, button120Text, button150Text, remainingTime, coinsText, collectButtonText;

	private bool Button3;
	private bool Button30;
	private bool Button60;
	private bool Button90;
	private bool Button120;
	private bool Button150;

	/// <summary>
	/// 0 when no slot is bought; 1 to 6 picks which of the six countdowns is running or waiting to
	/// be collected.
	/// </summary>
	private int buttonClicked;
	private int coins;
	private int blockAmount;

	private Animator BlockExceedAlertAnim;
	private Animator blockCollectAnim;
	public Image BlockExceedAlert;
	public Image blockCollectMsg;

	public AudioSource blockCollected, unableCollect, buttonClick;

	public GameObject adsButton;

	/// <summary>
	/// Counted in frames, not seconds: the alert bool stays on for 10 frames and the collect
	/// message for 50, so the real time depends on frame rate.
	/// </summary>
	private int animTimer = 10;
	private int animTimer1 = 50;


	// Use this for initialization
	void Start () {
		blockCollectAnim = blockCollectMsg.GetComponent<Animator>();
		Debug.Log(blockAmount);
        BlockExceedAlertAnim = BlockExceedAlert.GetComponent<Animator>();
		// A missing PlayerPrefs key returns 0, so a first run starts with no coins, blocks or
		// totals.
		blockAmount = PlayerPrefs.GetInt("blockAmount");
		coins = PlayerPrefs.GetInt("coins");
		TheStack.coinEarned = PlayerPrefs.GetInt("coinEarned");
		TheStack.coinSpend = PlayerPrefs.GetInt("coinSpend");

		currentTime = System.DateTime.Now;
		
		// Without a saved value, timer stays 0 and any wait counts as finished.
		if(PlayerPrefs.HasKey("timer")){
			timer = PlayerPrefs.GetFloat("timer");
		}

		

		if (PlayerPrefs.HasKey ("lastOnline")) {
			isWaiting = PlayerPrefs.GetInt("isWaiting");
			buttonClicked = PlayerPrefs.GetInt("buttonClicked");
			// lastOnline holds DateTime.ToBinary as a decimal string, written by setPlayerPref;
			// FromBinary turns it back into a time.
			Int64 tempInt1 = Convert.ToInt64(PlayerPrefs.GetString("lastOnline"));
			oldTime = System.DateTime.FromBinary(tempInt1);
			timeDifferences =  currentTime.Subtract(oldTime);

			// Time spent away comes off the countdown. For example, 1800 saved and 600 seconds
			// away leaves 1200; 2000 seconds away clamps it to 0.
			if(timeDifferences.TotalSeconds >= timer){
				timer = 0;
			} else {
				timer -= (float) timeDifferences.TotalSeconds;
			}
		} 
	}
	
	// Update is called once per frame
	void Update () {

		// Volume is copied from volumeSetting every frame, so a change made elsewhere applies at
		// once.
		blockCollected.volume = volumeSetting.volume;
		unableCollect.volume = volumeSetting.volume;
		buttonClick.volume = volumeSetting.volume;

		if(Input.GetKeyDown(KeyCode.Escape)){
            backButton();
          }


		// While the bool is set, one is taken off each frame. At 0 the bool is cleared and the
		// counter goes back to 50 for the next collect.
		if (blockCollectAnim.GetBool("playCollectText")){
			if(animTimer1 > 0){
              animTimer1-=1;
            }
            if(animTimer1 == 0){
              blockCollectAnim.SetBool("playCollectText", false);
              animTimer1 = 50;
            }
		}

		if (BlockExceedAlertAnim.GetBool("playAnim")){
            if(animTimer > 0){
              animTimer-=1;
            }
            if(animTimer == 0){
              BlockExceedAlertAnim.SetBool("playAnim", false);
              animTimer = 10;
            }
          }

		  // timer is cut to whole seconds first. For example, 3725.4 gives 3725: Seconds 5,
		  // Minutes 62 % 60 = 2, Hours 1, shown as "1:2:5" with no zero padding.
		  Seconds = (int)timer % 60;
		  Minutes = (int)timer / 60 % 60;
		  Hours = (int)timer / 60 / 60 % 60;


		  displayTime = Hours.ToString() + ":" + Minutes.ToString() + ":" + Seconds.ToString();

		 	coinsText.text = coins.ToString();



		if(timer <= 0){

			// A finished countdown makes Collect usable only if a slot was actually bought.
			if(buttonClicked == 0){
				collectButton.interactable = false;
			} else {
				collectButton.interactable = true;
			}

			adsButton.SetActive(false);
			collectButtonText.text = "Collect";
			if(buttonClicked == 1){
				button3Text.text = "Finished";
			} if (buttonClicked == 2){
				button30Text.text = "Finished";
			} if (buttonClicked == 3){
				button60Text.text = "Finished";
			} if (buttonClicked == 4){
				button90Text.text = "Finished";
			} if (buttonClicked == 5){
				button120Text.text = "Finished";
			} if (buttonClicked == 6){
				button150Text.text = "Finished";
			}

		} else {
			// During a countdown, both the collect button and the label of the bought slot show
			// the time left.
			collectButton.interactable = false;
			collectButtonText.text = displayTime;
			if(buttonClicked == 1){
				button3Text.text = displayTime;
			} if (buttonClicked == 2){
				button30Text.text = displayTime;
			} if (buttonClicked == 3){
				button60Text.text = displayTime;
			} if (buttonClicked == 4){
				button90Text.text = displayTime;
			} if (buttonClicked == 5){
				button120Text.text = displayTime;
			} if (buttonClicked == 6){
				button150Text.text = displayTime;
			}

			
		}
		  
		// Subtracting after the display means timer can end slightly below zero. Every check
		// treats that the same as 0.
		if(timer > 0){
			timer -= Time.deltaTime;
		}

		if(isWaiting == 1){

			// The ad button shows only while a paid wait still has time left.
			adsButton.SetActive(timer > 0);

			button3.interactable = false;
			button30.interactable = false;
			button60.interactable = false;
			button90.interactable = false;
			button120.interactable = false;
			button150.interactable = false;
		} else {
			adsButton.SetActive(false);

			// Each threshold equals the price charged by the matching buy method: 25, 50, 75, 100,
			// 125 and 150 coins.
			if(coins >= 25){
				button3.interactable = true;
			} else {
				button3.interactable = false;
				button3Text.text = "Not Enough Money";
			}

			if(coins >= 50){
				button30.interactable = true;
			} else {
				button30.interactable = false;
				button30Text.text = "Not Enough Money";
			}

			if(coins >= 75){
				button60.interactable = true;
			} else {
				button60.interactable = false;
				button60Text.text = "Not Enough Money";
			}

			if(coins >= 100){
				button90.interactable = true;
			} else {
				button90.interactable = false;
				button90Text.text = "Not Enough Money";
			}

			if(coins >= 125){
				button120.interactable = true;
			} else {
				button120.interactable = false;
				button120Text.text = "Not Enough Money";
			}

			if(coins >= 150){
				button150.interactable = true;
			} else {
				button150.interactable = false;
				button150Text.text = "Not Enough Money";
			}
		}
    }

	/// <summary>
	/// Does nothing while a wait is outstanding. The coin check lives in Update, which enables this
	/// button only at 25 coins or more. Starts slot 1 with 180 seconds, records the spend in
	/// TheStack.coinSpend, and deducts the coins.
	/// </summary>
	public void threeMinutes(){
		
			if(isWaiting == 0){
				TheStack.coinSpend += 25;
				buttonClick.Play();
				isWaiting = 1;
				buttonClicked = 1;
				Button3 = true;

				timer = 180;
				
				coins -= 25;

			}

	}

	/// <summary>
	/// Same steps as threeMinutes for slot 2: 1800 seconds for 50 coins.
	/// </summary>
	public void thirtyMinutes(){
		
	
		if(isWaiting == 0){
				TheStack.coinSpend += 50;
				buttonClick.Play();
				isWaiting  = 1;
				buttonClicked = 2;
				Button30 = true;

				timer = 1800;
				
				coins -= 50;

			}


	}

	/// <summary>
	/// Slot 3: 3600 seconds for 75 coins.
	/// </summary>
	public void oneHour(){
		
			if(isWaiting == 0){
				TheStack.coinSpend += 75;
				buttonClick.Play();
				isWaiting = 1;
				buttonClicked = 3;
				Button60 = true;

				timer = 3600;
				
				coins -= 75;

			}

	}

	/// <summary>
	/// Slot 4: 5400 seconds for 100 coins.
	/// </summary>
	public void ninetyMinutes(){
		
			if(isWaiting == 0){
				TheStack.coinSpend += 100;
				buttonClick.Play();
				isWaiting  = 1;
				buttonClicked = 4;
				Button90 = true;

				timer = 5400;
				
				coins -= 100;

			}

	}

	/// <summary>
	/// Slot 5: 7200 seconds for 125 coins.
	/// </summary>
	public void twoHours(){
		
			if(isWaiting == 0){
				TheStack.coinSpend += 125;
				buttonClick.Play();
				isWaiting = 1;
				buttonClicked = 5;
				Button120 = true;

				timer = 7200;
				
				coins -= 125;

			}

	}

	/// <summary>
	/// Slot 6: 9000 seconds for 150 coins.
	/// </summary>
	public void twoAndHalfHours(){
		
			if(isWaiting == 0){
				TheStack.coinSpend += 150;
				buttonClick.Play();
				isWaiting = 1;
				buttonClicked = 6;
				Button150 = true;

				timer = 9000;
				
				coins -= 150;

			}


	}

	/// <summary>
	/// Pays out the slot in buttonClicked: 1, 10, 20, 30, 40 or 50 blocks. Each branch refuses when
	/// adding its reward would exceed TheStack.maxBlockAmount. With a max of 100 and a 10-block
	/// reward, 91 blocks is refused (91 &gt;= 91) and 90 becomes 100. A refusal plays the alert and
	/// keeps Collect usable. A success resets buttonClicked and isWaiting to 0, which also stops
	/// the later branches from matching. It does not check timer; Update enables Collect only once
	/// the countdown is done.
	/// </summary>
	public void collectBlock(){
		

		if(buttonClicked == 1){
			if(blockAmount >= TheStack.maxBlockAmount){
                unableCollect.Play();
                Debug.Log(BlockExceedAlertAnim.GetBool("playAnim"));
                BlockExceedAlertAnim.SetBool("playAnim", true);
                collectButton.interactable = true;
						} else {
							blockCollected.Play();
                blockCollectAnim.SetBool("playCollectText", true);
				collectButton.interactable = false;
				isWaiting = 0;
				blockAmount += 1;

				buttonClicked = 0;
				Button3 = false;
				button3.interactable = true;
				button3Text.text = "3 Minutes";
			}
		}

		if(buttonClicked == 2){
			if(blockAmount >= TheStack.maxBlockAmount - 9){
                unableCollect.Play();
                Debug.Log(BlockExceedAlertAnim.GetBool("playAnim"));
                BlockExceedAlertAnim.SetBool("playAnim", true);
                collectButton.interactable = true;
						} else {
							blockCollected.Play();
                blockCollectAnim.SetBool("playCollectText", true);
				blockAmount += 10;
				buttonClicked = 0;
				isWaiting = 0;
				Button30 = false;
				button30.interactable = true;
				button30Text.text = "30 Minutes";
			}
		}

		if(buttonClicked == 3){
			if(blockAmount >= TheStack.maxBlockAmount - 19){
                unableCollect.Play();
                Debug.Log(BlockExceedAlertAnim.GetBool("playAnim"));
                BlockExceedAlertAnim.SetBool("playAnim", true);
                collectButton.interactable = true;
						} else {
							blockCollected.Play();
                blockCollectAnim.SetBool("playCollectText", true);
				blockAmount += 20;
				buttonClicked = 0;
				isWaiting = 0;
				Button60 = false;
				button60.interactable = true;
				button60Text.text = "1 Hours";
			}
		}

		if(buttonClicked == 4){
			if(blockAmount >= TheStack.maxBlockAmount - 29){
                unableCollect.Play();
                Debug.Log(BlockExceedAlertAnim.GetBool("playAnim"));
                BlockExceedAlertAnim.SetBool("playAnim", true);
                collectButton.interactable = true;
						} else {
							blockCollected.Play();
                blockCollectAnim.SetBool("playCollectText", true);
				blockAmount += 30;
				isWaiting = 0;
				buttonClicked = 0;
				Button90 = false;
				button90.interactable = true;
				button90Text.text = "1 Hours 30 Minuts";
			}

		}

		if(buttonClicked == 5){
			if(blockAmount >= TheStack.maxBlockAmount - 39){
                unableCollect.Play();
                Debug.Log(BlockExceedAlertAnim.GetBool("playAnim"));
                BlockExceedAlertAnim.SetBool("playAnim", true);
                collectButton.interactable = true;
						} else {
							blockCollected.Play();
                blockCollectAnim.SetBool("playCollectText", true);
				blockAmount += 40;
				buttonClicked = 0;
				isWaiting = 0;
				Button120 = false;
				button120.interactable = true;
				button120Text.text = "2 Hours";
			}


		}

		if(buttonClicked == 6){
			if(blockAmount >= TheStack.maxBlockAmount - 49){
                unableCollect.Play();
                Debug.Log(BlockExceedAlertAnim.GetBool("playAnim"));
                BlockExceedAlertAnim.SetBool("playAnim", true);
                collectButton.interactable = true;
						} else {
							blockCollected.Play();
                blockCollectAnim.SetBool("playCollectText", true);
				blockAmount += 50;
				isWaiting = 0;
				buttonClicked = 0;
				Button150 = false;
				button150.interactable = true;
				button150Text.text = "2 Hours 30 Minuts";
			}

		}
	}

	/// <summary>
	/// Saves before changing scene. The later pause call passes true, so it saves again without
	/// adjusting the countdown.
	/// </summary>
	public void backButton() {
		buttonClick.Play();
		setPlayerPref();
		SceneManager.LoadScene("LoadingScene");
        OnApplicationPause(true);
	}


    void OnApplicationQuit()
    {
        
        setPlayerPref();

    }
    /// <summary>
    /// lastOnline is stamped with the current time, so the next Start or resume measures time away
    /// from this save.
    /// </summary>
    void setPlayerPref(){
        PlayerPrefs.SetInt("coinEarned", TheStack.coinEarned);
		PlayerPrefs.SetInt("coinSpend", TheStack.coinSpend);

		PlayerPrefs.SetString("lastOnline", System.DateTime.Now.ToBinary().ToString());
		PlayerPrefs.SetInt("buttonClicked", buttonClicked);
		PlayerPrefs.SetFloat("timer", timer);
		PlayerPrefs.SetInt("isWaiting", isWaiting);
		PlayerPrefs.SetInt("coins", coins);

		PlayerPrefs.SetInt("blockAmount", blockAmount);
    }

	/// <summary>
	/// Pausing saves lastOnline. On resume, that stamp is read back before saving again, so only
	/// the time spent in the background is subtracted.
	/// </summary>
	void OnApplicationPause(bool pause)
    {
        // Back from the background, the time away comes off the countdown as in Start.
        if (!pause) {
            timeDifferences = System.DateTime.Now.Subtract(System.DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("lastOnline"))));
            timer = timeDifferences.TotalSeconds >= timer ? 0 : timer - (float) timeDifferences.TotalSeconds;
        }
        setPlayerPref();

    }

	/// <summary>
	/// State is saved before the ad runs; the outcome comes back through HandleAdResult.
	/// </summary>
	public void showAds(){
		
      setPlayerPref();
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleAdResult;
			Advertisement.Show("rewardedVideo", options);
	
		}

    /// <summary>
    /// Only a fully watched ad gives a reward; a failed or skipped ad changes nothing.
    /// </summary>
    private void HandleAdResult(ShowResult result){
      if(result == ShowResult.Finished){
        rewardPlayer();
      } else if(result == ShowResult.Failed){
        
      } else if(result == ShowResult.Skipped){
        
      }
    }

    /// <summary>
    /// Takes time off the countdown by slot: 60, 180, 300, 420, 600 or 900 seconds. With no slot
    /// bought, nothing is taken off.
    /// </summary>
    void rewardPlayer(){

		if(buttonClicked == 1){
			timer -= 60;
		}

		if(buttonClicked == 2){
			timer -= 180;
		}

		if(buttonClicked == 3){
			timer -= 300;
		}

		if(buttonClicked == 4){
			timer -= 420;
		}

		if(buttonClicked == 5){
			timer -= 600;
		}

		if(buttonClicked == 6){
			timer -= 900;
		}

		// Clamps at zero. For example, slot 3 with 200 seconds left gives -100, which becomes 0,
		// so the delivery is ready at once.
		if(timer <= 0){
			timer = 0;
		}

    }


	

}
