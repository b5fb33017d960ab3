/*
 * A demo character registers in Level.manager.demoCharactersList. With timedAnimation, it fires
 * animationTrigger and plays audioClipName every animationInterval while it is alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoChar : MonoBehaviour {

	private Animator anim;
	public  bool timedAnimation;
	public  string audioClipName       = string.Empty;
	public  string animationTrigger    = "attack";
	private int lifeCount              = 1;
	public  bool setTileFree           = true;
	public  float animationInterval    = 1.5f;

	// Use this for initialization
	void Start () {
		Level.manager.demoCharactersList.Add (transform);
		anim = transform.GetChild (0).GetComponent<Animator> ();
		if (timedAnimation == true) {
			InvokeRepeating ("Idle",animationInterval,animationInterval);
		}
	}

	void Idle () {
		if (lifeCount > 0) {
			anim.SetTrigger (animationTrigger);
			Audio.manager.Play (audioClipName);
		}
	}

	/// <summary>
	/// Every call plays the fall, sound and blood and removes the character from the lists,
	/// whatever lifeCount already is.
	/// </summary>
	public void TakeDamage (int damageAmount) {
		lifeCount -= damageAmount; 
		anim.SetTrigger ("fall");
		Audio.manager.Play ("manHit");
		Level.manager.DropBlood (transform.position,1);
		Level.manager.demoCharactersList.Remove (transform);
		Level.manager.targetList.Remove (transform);
		if (setTileFree == true) {
			Level.manager.freeTiles.Add (transform.position);
		}
	}
}
