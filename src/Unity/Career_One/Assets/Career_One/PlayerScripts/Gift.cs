/*
 * Controls the bank gift: it shows when it has never been taken or when the interval since the
 * time stored under "lts" has passed. Otherwise a countdown text updates each frame until the gift
 * is ready. TakeGift pays out, stores the current time and raises the level under "gl", which
 * SetGiftInterval turns into a longer wait.
 */
using System;
using UnityEngine;

public class Gift : MonoBehaviour {

	int giftHoursInterval = 6;
	int giftMinutesInterval = 6;

	GameObject mesh;
	Animator anim;
	GameObject giftTrigger;
	GameObject giftTimer;
	TextMesh giftTimerText;
	DateTime currentDate;
	DateTime oldDate;
	int giftLevel;
	DateTime nextGiftTime;

	int prize=100;

	void Awake () {
		mesh = transform.GetChild (0).gameObject;
		anim = mesh.GetComponent<Animator>();
		giftTrigger = transform.GetChild(1).gameObject;
		giftTimer = transform.GetChild(2).gameObject;
		giftTimerText = giftTimer.GetComponent<TextMesh> ();
	}

	void Start () {
		SetGiftInterval ();
		int highFiveGift = PlayerPrefs.GetInt ("hfg");
		if (highFiveGift == 0) {
			ShowGiftTrigger ();
		} else if (isGiftAvailable ()) {
			ShowGiftTrigger ();
		} else {
			HideGiftTrigger ();
		}
	}

	/// <summary>
	/// Level 0 waits 6 hours and level 1 waits 6 minutes (the field defaults). Level 2 waits 30
	/// minutes, level 3 one hour, level 4 three hours, and level 5 or more six hours.
	/// </summary>
	void SetGiftInterval () {
		giftLevel = PlayerPrefs.GetInt ("gl");
		if (giftLevel == 2) {
			giftMinutesInterval = 30;
		} else if (giftLevel == 3) {
			giftHoursInterval = 1;
		} else if (giftLevel == 4) {
			giftHoursInterval = 3;
		} else if (giftLevel >= 5) {
			giftHoursInterval = 6;
		}
	}

	void Update () {
		if (giftTimer.activeSelf) {
			var dtnow = DateTime.Now;
			var coinPrevTimeString = Convert.ToInt64 (PlayerPrefs.GetString ("lts"));
			var dtold = DateTime.FromBinary (coinPrevTimeString);
			if (giftLevel == 1) {
				nextGiftTime = dtold.AddMinutes (giftMinutesInterval);
			} else if (giftLevel == 2) {
				nextGiftTime = dtold.AddMinutes (giftMinutesInterval);
			} else {
				nextGiftTime = dtold.AddHours (giftHoursInterval);	
			}

			var ts = nextGiftTime - dtnow;
			// Days are dropped, so a wait of 1 h 5 min 9 s shows as 1:05:09.
			giftTimerText.text = string.Format("{0:D1}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
			if (ts <= TimeSpan.Zero) {
				ShowGiftTrigger ();
			}
		}


	}

	TimeSpan timePassed () {
		currentDate = DateTime.Now;
		long fileSavedDate = Convert.ToInt64 (PlayerPrefs.GetString ("lts"));
		DateTime oldDate = DateTime.FromBinary (fileSavedDate);
		return currentDate.Subtract(oldDate);
	}

	bool isGiftAvailable () {
		// For example, at level 2 with the gift taken 20 minutes ago, 20 is less than 30 minutes,
		// so the gift stays hidden.
		if (timePassed () >= (giftLevel == 1 || giftLevel == 2 ? TimeSpan.FromMinutes (giftMinutesInterval) : TimeSpan.FromHours (giftHoursInterval))) {
			Stats.manager.bankGiftAvailable = true;
			return true;
		} else {
			return false;
		}
	}

	void ShowGiftTrigger () {
		anim.SetTrigger ("full");
		Level.manager.gift = giftTrigger.transform;
		giftTrigger.SetActive (true);
		giftTimer.SetActive (false);
	}

	void HideGiftTrigger () {
		anim.SetTrigger ("empty");
		Level.manager.gift = null;
		SetGiftInterval ();
		giftTrigger.SetActive (false);
		giftTimer.SetActive (true);
	}

	public void TakeGift () {
		// The first gift pays 500; later ones pay 100 to 149, since the integer maximum is
		// excluded.
		if (giftLevel == 0) {
			prize = 500;
		} else {
			prize = UnityEngine.Random.Range (100, 150);
		}

		MainUI.manager.giftRewardText.text = "+ $"+prize;
		MainUI.manager.giftReward.GetComponent<Animation>().Play();

		anim.SetTrigger ("open");
		Stats.manager.ChangeBalance(prize);
		Stats.manager.SaveStats ();
		Stats.manager.bankGiftTaken = true;
		PlayerPrefs.SetString ("lts", DateTime.Now.ToBinary().ToString());

		// "hfg" gets 93 to 156, always nonzero, so Start no longer takes the first-gift branch.
		int r = UnityEngine.Random.Range (93, 157);
		PlayerPrefs.SetInt ("hfg", r);
		PlayerPrefs.SetInt ("gl", giftLevel + 1);
		HideGiftTrigger ();
	}
}
