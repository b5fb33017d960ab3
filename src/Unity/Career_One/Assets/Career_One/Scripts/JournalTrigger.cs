using UnityEngine;

public class JournalTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Level.manager.journal = transform;
	}
}
