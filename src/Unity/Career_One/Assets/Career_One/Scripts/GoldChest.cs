/*
 * Registers the chest with Level and Stats if a rewarded ad is ready and no chest has been opened;
 * otherwise it frees its tile and hides.
 */
using UnityEngine;
using Heyzap;

public class GoldChest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (HZIncentivizedAd.IsAvailable () && !Game.manager.didOpenChest) {
			Level.manager.goldChest = transform;
			Stats.manager.goldChestAvailable = true;
		} else {
			Level.manager.freeTiles.Add (transform.position);
			gameObject.SetActive (false);
		}
	}
}
