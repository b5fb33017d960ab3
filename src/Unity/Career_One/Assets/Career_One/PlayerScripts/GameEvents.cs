/*
 * Declares static parameterless events that other scripts subscribe to, plus one instance,
 * registered in Awake, whose methods raise them.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour {

	public static GameEvents manager;

	public delegate void LevelEvents();
	public static event LevelEvents gameStarted;
	public static event LevelEvents shootingStarted;
	public static event LevelEvents pianoStopped;
	public static event LevelEvents newLevel;
	public static event LevelEvents levelCleared;

	public delegate void PlayerEvents();
	public static event PlayerEvents playerMoved;
	public static event PlayerEvents playerAttacked;

	void Awake () {
		manager = this;
	}

	public void GameStart () {
		// Each raiser checks for null because invoking an event that has no subscribers would
		// throw a NullReferenceException.
		if (gameStarted != null) {
			gameStarted ();
		}
	}

	public void PlayerAttack () {
		if (playerAttacked != null) {
			playerAttacked ();
		}
	}

	public void PlayerMove () {
		if (playerMoved != null) {
			playerMoved ();
		}
	}

	public void StopPiano () {
		if (pianoStopped != null) {
			pianoStopped ();
		}
	}

	public void StartShooting () {
		if (shootingStarted != null) {
			shootingStarted ();
		}
	}

	public void ClearLevel () {
		if (levelCleared != null) {
			levelCleared ();
		}
	}
}
