using UnityEngine;

public class btReplay : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	    
	}
}
