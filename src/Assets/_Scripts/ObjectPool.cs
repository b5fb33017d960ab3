/*
 * Reuses scene objects instead of creating new ones. Prefab references for every spawnable kind
 * are exposed in the inspector, and every object this pool instantiates is recorded in
 * availableObjects. A request first looks for a recorded object with the same name that the player
 * has left far enough behind, moves it into place and re-enables it. Only when none qualifies is a
 * fresh copy made and added to the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {
	
	public static ObjectPool manager;
	
	/// <summary>
	/// Grows without limit; entries are matched by name and skipped if destroyed (null).
	/// </summary>
	public List<Transform> availableObjects;
	
	[Header("Characters")]
	public Transform[] playableCharacters;
	public Transform[] civilians;
	public Transform[] police;
	public Transform[] bosses;
	public Transform[] bankers;

	[Header("Duellers")]
	public Transform[] duellers;

	[Header("Enemies")]
	public Transform bullet;
	public Transform[] meeleeEnemies;
	public Transform[] singleWeaponEnemies;
	public Transform[] dualWeaponsEnemies;
	public Transform[] shotgunEnemies;
	
	[Header("Animals")]
	public Transform[] animals;
	
	[Header("Props")]
	public Transform piano;
	public Transform tnt;
	public Transform box;
	public Transform cactus;
	
	[Header("Traps")]
	public Transform[] traps;
	
	[Header("Collectables")]
	public Transform[] loot;
	public Transform goldChest;
	
	[Header("Special Effects")]
	public Transform bloodSpill;
	public Transform bloodDrops;
	public Transform bloodPool;
	
	void Awake (){
		manager = this;
	}
	public Transform request (Transform requestedObject, Vector3 globalPosition, Vector3 eulerAngles)
	{
		bool instantiateNewObject = false;
		for (int i = 0; i < availableObjects.Count; i++) {
			if (availableObjects[i] != null && availableObjects[i].name == requestedObject.name) {
				// An object qualifies only if it lies more than 6 units behind the player on z.
				// With the player at z = 20, an object at 13 passes (19 < 20) and one at 14 does
				// not (20 is not less than 20). The first match in list order wins.
				if (availableObjects[i].position.z+6 < Player.controller.transform.position.z) {
					instantiateNewObject = true;
					availableObjects[i].position = globalPosition;
					availableObjects[i].rotation = Quaternion.Euler (eulerAngles);
					availableObjects[i].gameObject.SetActive (true);
					return availableObjects[i];
				}
			}
		}
		if (!instantiateNewObject) {
			return instantiate (requestedObject, globalPosition, eulerAngles);
		} else {
			Debug.Log ("Object not available!", requestedObject);
			return null;
		}
	}
	
	public Transform instantiate (Transform requestedObject, Vector3 globalPosition, Vector3 eulerAngles)
	{
		Transform i = Instantiate (requestedObject, globalPosition, Quaternion.Euler (eulerAngles)) as Transform;
		
		// Instantiate names the copy with a "(Clone)" suffix. Restoring the prefab name lets
		// request find it by name later.
		i.name = requestedObject.name;
		
		// Objects on layer 9 stay unparented; all others go under the pool's transform.
		if(i.gameObject.layer!=9)
			i.parent = transform;
		availableObjects.Add(i);
		return i as Transform;
	}

}
