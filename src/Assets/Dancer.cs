/*
 * A dancer registers with Level.manager.dancers, starts its dance animation, and turns between
 * defaultRotation and otherRotation, holding each for 3 seconds. pianoStopped switches it to idle
 * and clears canDance, which ends the turning cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Dancer : MonoBehaviour {
	
	public Animator anim;
	public float rotationSpeed = 10;
	private Vector3 defaultRotation = new Vector3 (0,90,0);
	public Vector3 otherRotation    = new Vector3 (0,180,0);
	public bool canDance = true;

	void OnEnable () {
		GameEvents.pianoStopped += StopDancing;
	}

	void OnDisable () {
		GameEvents.pianoStopped -= StopDancing;
	}

	void Start () {
		anim   = transform.GetChild (0).GetComponent<Animator> ();
		Level.manager.dancers.Add (this);
		anim.SetTrigger ("dance");
		StartCoroutine (Rotate ());
	}

	IEnumerator Rotate () {
		if (canDance == true) {
			// canDance is checked before each phase, so a stop takes effect only after the current
			// turn and its 3 second hold.
			while (transform.rotation!=Quaternion.Euler (defaultRotation)) {
				yield return 0;
				transform.rotation = Quaternion.RotateTowards (transform.localRotation, Quaternion.Euler (defaultRotation), rotationSpeed * 500 * Time.deltaTime);
			}
			yield return new WaitForSeconds (3f);
		}
		if (canDance == true) {
			while (transform.rotation!=Quaternion.Euler (otherRotation)) {
				yield return 0;
				transform.rotation = Quaternion.RotateTowards (transform.localRotation, Quaternion.Euler (otherRotation), rotationSpeed * 500 * Time.deltaTime);
			}
			yield return new WaitForSeconds (3f);
		}
		if (canDance == true) {
			// Each cycle starts a fresh coroutine rather than looping, and the chain ends once
			// canDance is false.
			StartCoroutine (Rotate ());
		}
	}

	public void StopDancing () {
		anim.SetTrigger ("idle");
		canDance = false;
	}
}
