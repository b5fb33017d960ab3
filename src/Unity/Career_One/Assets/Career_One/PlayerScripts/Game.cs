/*
 * Runs one match's pause, countdown, revive and end-of-game flow as a singleton reached through
 * Game.manager. Resume either unpauses at once or runs a three-second countdown coroutine, and
 * isCounting blocks pause toggling while that countdown runs. ShowSecondChance offers one revive
 * and shrinks a timer bar until SecondChance restores the player or GameOver runs. GameOver saves
 * stats, and ShowGameOver later shows them and sends two analytics events. The gold chest path
 * pauses for a video window; ChestReward then unpauses and credits coins a second later.
 */
using System.Collections;
using System.Collections.Generic;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	public static Game manager;

	public bool hasStarted;
	public bool isOver;
	public bool isShowingSecondChance;
	public bool isOnSecondChance;

	[Header ("User Interface")]
	public GameObject btPause;

	public GameObject panelHUD;
	public GameObject bgMenus;
	public GameObject panelPause;
	public GameObject panelGameOver;
	public GameObject panelQuests;
	public GameObject panelStats;
	public GameObject countdown;
	public GameObject panelChest;

	/// <summary>
	/// Starts true, so a match begins paused until a countdown, a revive or a chest reward clears
	/// it.
	/// </summary>
	public bool isPaused = true;

	Text countdownText;
	Image countdownSprite;
	Sprite[] countdownSprites = new Sprite[3];
	public RectTransform secondChanceTimer;
	/// <summary>
	/// Set when the revive offer is first shown and never cleared in this class, so the offer
	/// appears at most once per Game instance.
	/// </summary>
	bool hadSecondChance;
	public GameObject secondChance;
	bool isCounting;
	/// <summary>
	/// Chooses how Resume ends: true runs the countdown and false unpauses at once. The chest
	/// window also sets it false.
	/// </summary>
	bool regularPause;

	public Transform lifeSymbols;

	public bool godMode;

	public bool didOpenChest;

	void Awake () {
		manager = this;
		countdownText = countdown.GetComponent<Text>();
	}

	void Start () {
	}

	void Update () {
		// Escape toggles pause only during a live match with lives left. Otherwise, while the
		// revive offer is up, Escape declines it and ends the game.
		if (Input.GetKeyDown (KeyCode.Escape) && hasStarted && !isOver && Player.controller.lifeCount > 0) {
			PauseResume ();
		} else if (Input.GetKeyDown (KeyCode.Escape) && isShowingSecondChance) {
			secondChance.SetActive (false);
			GameOver ();
		}
	}

	/// <summary>
	/// Unity calls this both when the app goes to the background and when it returns, and the flag
	/// is ignored. On return isPaused is already true, so nothing happens.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (hasStarted && !isPaused && !isOver) {
			Pause ();
		}
	}

	public void PauseResume () {

		// Ignored while the countdown runs, so repeated presses cannot start a second countdown
		// coroutine.
		if (!isCounting) {
			if (!isPaused) {
				Pause ();
			} else {
				Resume ();
			}
		}
	}

	public void Pause (bool justQuests=false) {
		Debug.Log ("<b>PAUSED</b>", gameObject);
		MainUI.manager.ShowQuests (true);
		panelPause.SetActive (true);
		isPaused = true;
		if (!justQuests) {
			regularPause = true;
		} else {
			regularPause = false;
		}
	}

	void Resume () {
		Debug.Log ("<b>RESUMED</b>", gameObject);
		MainUI.manager.HideQuests ();
		panelPause.SetActive(false);
		panelChest.SetActive(false);
		if (regularPause) {
			StartCoroutine (StartCountdown (3));
		} else {
			isPaused = false;
			isCounting = false;
		}
	}

	/// <summary>
	/// With seconds=3 the text reads 3, then 2, 1 and 0 one second apart, and the overlay hides
	/// after three seconds. isPaused stays true throughout.
	/// </summary>
	public IEnumerator StartCountdown (int seconds=3) {
		Animation countdownAnimation = countdown.GetComponent<Animation>();
		isCounting = true;
		isPaused = true;
		countdownText.text = seconds.ToString ();
		bgMenus.SetActive (true);
		countdown.SetActive (true);
		while (seconds > 0) {
			countdownAnimation.Play ();
			yield return new WaitForSeconds (1);
			seconds -= 1;
			countdownText.text = seconds.ToString ();
		}
		if (Level.manager.troubleTime) {
			Level.manager.troubleTime = false;
		}
		isPaused = false;
		isCounting = false;

		bgMenus.SetActive (false);
		countdown.SetActive (false);
	}

	public void ShowSecondChance () {

		if (!hadSecondChance) {
			isShowingSecondChance = true;

			// The revive is offered if the bank balance covers CharDetails.reviveCost or a
			// rewarded video is ready; otherwise the game ends straight away.
			if ((Stats.manager.totalBankBalance >= CharDetails.reviveCost) || HZIncentivizedAd.IsAvailable()) {

				if (Player.controller.initialLifeCount == 2) {
					lifeSymbols.GetChild (0).gameObject.SetActive (true);
					lifeSymbols.GetChild (1).gameObject.SetActive (false);
				} else {
					lifeSymbols.GetChild (0).gameObject.SetActive (false);
					lifeSymbols.GetChild (1).gameObject.SetActive (true);
				}
				secondChance.SetActive (true);
				hadSecondChance = true;
				isPaused = true;
				StartCoroutine(SecondChanceTimer());
			} else {
				isShowingSecondChance = false;
				GameOver ();
			}
		} else if (!secondChance.activeSelf) {
			GameOver ();
		}
		
	}

	IEnumerator SecondChanceTimer () {
		btPause.SetActive (false);
		// The bar loses 80 width units per second, so a width of 240 lasts about three seconds.
		// The yield comes first, so the first frame leaves the width unchanged.
		while (secondChanceTimer.sizeDelta.x > 0) {

			yield return null;

			secondChanceTimer.sizeDelta = new Vector3 (secondChanceTimer.sizeDelta.x - (80 * Time.deltaTime), secondChanceTimer.sizeDelta.y);
		}
		btPause.SetActive (true);
		// If SecondChance already restored lives, or the game is already over, the timer ends
		// without calling GameOver.
		if ((Player.controller.lifeCount <= 0) && !isOver) {
			Debug.Log ("Second Chance timer has reached the end.");
			GameOver ();
			secondChance.gameObject.SetActive (false);
		}
		isShowingSecondChance = false;
	}

	public void SecondChance() {
		Debug.Log ("<color=green><b>PLAYER USED A SECOND CHANCE!</b></color>", manager.secondChance);
		Player player = Player.controller;
		// Lives are restored through the SetLife coroutine and again by the direct assignment
		// below.
		StartCoroutine(Player.controller.SetLife (player.initialLifeCount));
		if (Player.controller.hasHat) {
			player.hat.SetActive (true);
		}
		if (Player.controller.chosenChar == 1) {
			Audio.manager.Play ("mexicanSecondChance");
		}
		secondChance.SetActive (false);
		isOnSecondChance = true;
		isShowingSecondChance = false;
		EnterGodMode();
		isPaused = false;

		player.canMove = true;
		player.canShoot = true;
		player.lifeCount = player.initialLifeCount;
		player.enabled = true;
		player.animator.SetTrigger ("idle");
	}

	/// <summary>
	/// Freezes the match and saves stats but shows no game-over panel; ShowGameOver does that.
	/// </summary>
	void GameOver () {
		isPaused = true;
		isOver = true;
		panelHUD.SetActive (false);
		Debug.Log ("<color=red><b>GAME OVER!</b></color>", gameObject);
		Quests.manager.justShowQuests = false;
		MainUI.manager.ShowQuests (false);
		Stats.manager.SaveStats ();
	}

	public void ShowGameOver () {

		Debug.Log ("Showing Game Over");
		MainUI.manager.HideQuests ();
		Stats.manager.SaveStats ();
		Stats.manager.ShowStats ();
		MainUI.manager.ShowStats ();
		panelGameOver.SetActive (true);

		Invoke ("StopRecording", 1f);


		// Analytics
		string eventName = "game_over";
		var analyticsEvent = new Dictionary<string, object> ();
		analyticsEvent.Add("character", CharDetails.name[Player.controller.chosenChar]);
		analyticsEvent.Add("quest_level", Quests.manager.questLevel);
		analyticsEvent.Add("final_level", Level.manager.levelCount);

		analyticsEvent.Add("killed_bandits", Stats.manager.killedBandits);
		analyticsEvent.Add("killed_innocents", Stats.manager.killedInnocents);
		analyticsEvent.Add("rewards", Stats.manager.rewards);
		analyticsEvent.Add("completed_quests", Quests.manager.completedQuests);

		Analytics.CustomEvent (eventName, analyticsEvent);

		string eventName2 = "match_actions";
		// Each event gets its own dictionary; the variable is reassigned rather than cleared
		// before the second event.
		analyticsEvent = new Dictionary<string, object> ();

		analyticsEvent.Add("bank_gift_available", Stats.manager.bankGiftAvailable);
		analyticsEvent.Add("bank_gift_taken", Stats.manager.bankGiftTaken);
		analyticsEvent.Add("gold_chest_available", Stats.manager.goldChestAvailable);
		analyticsEvent.Add("gold_chest_triggered", Stats.manager.goldChestTriggered);
		analyticsEvent.Add("gold_chest_opened", Stats.manager.goldChestOpened);

		analyticsEvent.Add("revived_video", Stats.manager.revivedWithVideo);
		analyticsEvent.Add("revived_currency", Stats.manager.revivedWithCurrency);
		analyticsEvent.Add("iap_character_triggered", Stats.manager.IAPcharacterTriggered);

		Analytics.CustomEvent (eventName2, analyticsEvent);

		// A stored chosenChar equal to either CharDetails.devNumber entry is reset to 0, so that
		// character is not kept for the next session.
		if (PlayerPrefs.GetInt("chosenChar") == CharDetails.devNumber[0] || PlayerPrefs.GetInt("chosenChar") == CharDetails.devNumber[1]) {
			PlayerPrefs.SetInt ("chosenChar", 0);
		}
	}

	void StopRecording () {
	}

	public void EnterGodMode () {
		godMode = true;
		// Each call schedules its own EndGodMode, so calls at 0 s and 1.5 s still end god mode at
		// 2 s.
		Invoke ("EndGodMode", 2f);
	}
	void EndGodMode () {
		godMode = false;
	}

	// GOLD CHEST
	public void ShowChestWindow() {
		// Without a ready rewarded video nothing happens. Otherwise regularPause is false for this
		// pause, so a later Resume skips the countdown.
		if (HZIncentivizedAd.IsAvailable()) {
			panelChest.SetActive (true);
			isPaused = true;
			regularPause = false;
			Invoke ("EnableChestWindow", 1f);
			Stats.manager.goldChestTriggered = true;
		}
	}

	public void ChestReward () {
		panelChest.SetActive (false);
		isPaused = false;
		Invoke ("ShowChestReward", 1f);
		Stats.manager.goldChestOpened = true;
	}

	/// <summary>
	/// Clearing Level.manager.goldChest and setting didOpenChest keep the chest from being used
	/// again. Random.Range with ints excludes the maximum, so the reward is 25 to 49.
	/// </summary>
	void ShowChestReward () {
		didOpenChest = true;
		Level.manager.goldChest.GetChild (0).GetComponent<Animator> ().SetTrigger ("open");
		Level.manager.goldChest = null;

		int reward = Random.Range (25, 50);

		Stats.manager.ChangeBalance(reward);
		MainUI.manager.giftRewardText.text = "+ $"+reward;
		MainUI.manager.giftReward.GetComponent<Animation>().Play();

		Debug.Log ("Gold Chest video rewarded!");
	}
}
