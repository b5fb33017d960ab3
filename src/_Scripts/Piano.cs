/*
 * Plays a piano tune chosen by level state, and on Fall stops it, plays the fall effects, drops
 * blood and notifies GameEvents.
 */
using UnityEngine;

public class Piano : MonoBehaviour {

	Level level;
	Animator anim;
	string currentSong;
	bool isDead;

	void Start () {

		Play ();
	
	}
	public void Play(){

		// Resets isDead so a piano that fell can play again and give its death sound once more.
		isDead = false;
		level = Level.manager;
		anim = transform.GetChild (0).GetComponent<Animator> ();

		// troubleTime selects the duel theme over the saloon theme.
		if(level.troubleTime){
			currentSong = "duelTheme";
		}
		else
		{
			currentSong = "saloonTheme";
		}

		Audio.manager.Play (currentSong);
		anim.SetTrigger ("play");

	}

	public void Fall(){

		// The death sound plays only on the first Fall after Play; the rest repeats on every call.
		if(!isDead){
			Audio.manager.Play ("death01");
			isDead = true;
		}

		Audio.manager.Stop (currentSong,false);
		Audio.manager.Play ("pianoFall");
		
		anim.SetTrigger ("fall");
		level.DropBlood(transform.position, 1);

		GameEvents.manager.StopPiano();

	}
}
