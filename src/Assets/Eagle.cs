/*
 * Awake stores the last-woken eagle in the static controller. Other code starts Fly, which places
 * the mesh 3 units past the player along z and flies it to the mirrored x position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Eagle : MonoBehaviour {

	public static Eagle controller;
	private Transform mesh;
	private int flightCount;
	private float newPosition;
	private float speed = 5f;

	void Awake () {
		controller = this;
		mesh       = transform.GetChild (0);
	}

	public IEnumerator Fly () {
		mesh.transform.position = new Vector3 (mesh.transform.position.x, mesh.transform.position.y, Player.controller.currentPlayerTile.z + 3);
		Audio.manager.Play ("eagle");

		Vector3 thisPosition    = mesh.transform.position;
		Vector3 thisScale       = mesh.transform.localScale;
		Vector3 newPosition     = thisPosition;
		// From x 8 the target is -8, which is 16 units at speed 5, about 3.2 seconds; the next
		// flight starts at -8 and returns to 8, flipping the scale again.
		newPosition.x          *= -1;
		Vector3 newScale        = thisScale;
		newScale.x             *= -1;
		mesh.transform.localScale = newScale;
		while (mesh.transform.position != newPosition) {
			yield return 0;
			mesh.transform.position = Vector3.MoveTowards (mesh.transform.position, newPosition, speed * Time.deltaTime);
		}
		flightCount += 1;
	}
}
