/*
 * Starts a store purchase for one character or character pack and registers itself in the level's
 * trigger list; a character trigger whose unlock flag is already saved destroys itself on wake.
 */
using UnityEngine;

public class PurchaseTrigger : MonoBehaviour {

	public bool character;
	public int characterNumber;
	public bool characterPack;
	public int characterPackNumber;

	void Awake() {
		if (character && PlayerPrefs.GetInt(CharDetails.charLockName[characterNumber]) == 1) {
			Destroy(gameObject);
		}
	}


	void Start() {
		Level.manager.triggerList.Add (this.transform);
	}

	public void PurchaseThis () {
		if (character) {
			// Set first so that IAPmanager.Unlock marks this character once the store replies.
			SelectCharacter.currentSelectedCharacter = characterNumber;
			IAPmanager.instance.Purchase(IAPmanager.characters[characterNumber]);
		} else if (characterPack) {
			IAPmanager.instance.Purchase(IAPmanager.characterPacks[characterPackNumber]);
		}
	}


    void OnDrawGizmos() {
        Gizmos.color = new Color32(0,255,0,125);
        Gizmos.DrawCube(transform.position + new Vector3 (0,0.25f,0), new Vector3(0.5f,0.5f,0.5f));

    }


}
