/*
 * A civilian wanders the grid one tile at a time. A repeating NextMove timer picks a random
 * direction and starts Rotate for the mesh and MoveTo for the root. MoveTo claims the target in
 * Level.manager.freeTiles before sliding there. shootingStarted switches the timer to a fast 0.25
 * second step and may schedule a cry, and levelCleared restores the slow step. At zero life, Die
 * frees the tile and drops the civilian from the pool and target lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Civilian : MonoBehaviour {

	private Animator anim;
	private Level level;
	private Transform mesh;
	public bool female;
	private bool desperate;
	private int lifeCount = 1;
	public  bool immortal;

	[HeaderAttribute("Atributos de movimentação")]
	private Vector3 randomDirection;
	public  bool shouldMove = true;
	public  bool shouldRotate = true;
	private bool canMove = true;
	public  Vector3 currentCivilianTile;
	private Vector3 lastCivilianTile;
	private Vector3 nextMoveDirection;
	private int movementSpeed = 5;
	private int rotationSpeed = 20;
	/// <summary>
	/// Start replaces this with a random 1.25 to 2 seconds, and MoveTo waits a quarter of it before
	/// moving.
	/// </summary>
	private float movementInterval = 1.25f;
	private Vector3 rotation = new Vector3 (0f, 180f, 0f);

	private Vector3 moveLeft = new Vector3 (1f, 0f, 0f);
	private Vector3 moveRight = new Vector3 (-1f, 0f, 0f);
	private Vector3 moveFront = new Vector3 (0f, 0f, -1f);
	private Vector3 moveBack = new Vector3 (0f, 0f, 1f);
	private Vector3 rotateLeft = new Vector3 (0f, 90f, 0f);
	private Vector3 rotateRight = new Vector3 (0f, -90f, 0f);
	private Vector3 rotateFront = new Vector3 (0f, 180f, 0f);
	private Vector3 rotateBack = new Vector3 (0f, 0f, 0f);

	private bool canCry = true;

	private bool calmForever = false;
	private int lastLevel;

	void OnEnable(){
		GameEvents.shootingStarted  += GetDesperate;
		GameEvents.levelCleared     += CalmDown;
	}

	void OnDisable(){		
		GameEvents.shootingStarted  -= GetDesperate;
		GameEvents.levelCleared     -= CalmDown;
	}

	// Use this for initialization
	void Start () {
		// Expects child 0 to be the mesh, with the Animator on the mesh's first child; Rotate
		// turns only the mesh while MoveTo moves the root.
		mesh                 = transform.GetChild (0);
		anim                 = mesh.GetChild (0).GetComponent<Animator> ();
		level                = Level.manager;
		level.civillians.Add (this);
		currentCivilianTile  = transform.position;
		lastCivilianTile     = currentCivilianTile;
		movementInterval     = Random.Range (1.25f, 2);

		// NextMove is named by string here and in each CancelInvoke, so renaming it silently stops
		// the civilian.
		InvokeRepeating ("NextMove",movementInterval,movementInterval);
	}

	void NextMove () {
		if (Game.manager.hasStarted == true && Game.manager.isPaused == false) {
			if (lifeCount > 0) {				
				int direction = Random.Range (1, 5);
				if (direction == 1) {
					randomDirection             = moveRight;
					StartCoroutine (Rotate (rotateRight));
				}
				else if (direction == 2) {
					randomDirection             = moveLeft;
					StartCoroutine (Rotate (rotateLeft));
				}
				else if (direction == 3) {
					randomDirection             = moveFront;
					StartCoroutine (Rotate (rotateFront));
				}
				else if (direction == 4) {
					randomDirection             = moveBack;
					StartCoroutine (Rotate (rotateBack));
				}

				if (shouldMove == true) {
					// The target is built from the logical tile, not from transform.position, so
					// each step lands on the grid.
					StartCoroutine (MoveTo (currentCivilianTile + randomDirection));
				}
			}
		}
	}

	IEnumerator MoveTo (Vector3 newPosition) {
		yield return new WaitForSeconds (movementInterval / 4);
		if (Game.manager.isPaused == false) {
			lastCivilianTile = currentCivilianTile;
			if (lifeCount > 0) {
				if (canMove == true) {
					if (level.isTileFree (newPosition,true) == true) {
						// The old tile is freed and the new one taken before the slide starts, so
						// other movers already see the target as occupied.
						Level.manager.freeTiles.Add (currentCivilianTile);
						currentCivilianTile             = newPosition;
						Level.manager.freeTiles.Remove (currentCivilianTile);

						if (lifeCount > 0) {
							if (desperate == false) {
								anim.SetTrigger ("walk");
							} else {
								anim.SetTrigger ("run");
							}
						} else {
							anim.SetTrigger ("fall");
						}
						// At movementSpeed 5, one tile takes 0.2 seconds; MoveTowards returns the
						// exact target once it is within reach, so the equality test ends the
						// loop.
						while (transform.position != newPosition) {
							yield return 0;
							transform.position = Vector3.MoveTowards (transform.position, newPosition, movementSpeed * Time.deltaTime);
							if (lifeCount <= 0) {
								anim.SetTrigger ("fall");
							}
						}
						if (lifeCount <= 0) {
							anim.SetTrigger ("fall");
						}
					}
				}
			}
		}
	}

	IEnumerator Rotate (Vector3 newRotation, int shootDir = 0, bool move = false) {
		if (Game.manager.isPaused == false) {
			if (lifeCount > 0) {
				if (canMove == true) {
					if (shouldRotate == true) {
						rotation = newRotation;
						// 20 times 500 gives 10000 degrees per second, so at 60 frames a 180
						// degree turn takes two frames.
						while (mesh.transform.rotation != Quaternion.Euler (rotation)) {
							yield return 0;
							mesh.transform.rotation = Quaternion.RotateTowards (mesh.transform.rotation, Quaternion.Euler (rotation), rotationSpeed * 500 * Time.deltaTime);
						}
					}
				}
			}
		}
	}

	public void TakeDamage (int damageAmount) {
		if (immortal == false) {
			Level.manager.DropBlood (currentCivilianTile, 1);
			// Life drops only while it is positive, but Die runs again on each later hit while
			// lifeCount stays at or below zero.
			if (lifeCount > 0) {
				lifeCount -= damageAmount;
			}
			if (lifeCount <= 0) {
				Die ();
			}
		}
	}

	void Die () {
		ObjectPool.manager.availableObjects.Remove (transform);
		Level.manager.targetList.Remove (transform);
		level.freeTiles.Add (currentCivilianTile);

		if (female == false) {
			Audio.manager.Play ("death");
		} else {
			Audio.manager.Play ("wDeath01");
		}

		anim.SetTrigger ("fall");
	}

	public void GetDesperate () {
		// If CalmDown ran at levelCount 3, it stored lastLevel 3, and a shooting while levelCount
		// is still 3 panics the civilian again; once levelCount has moved on, it stays calm.
		if (Level.manager.levelCount == lastLevel) {
			calmForever = false;
		}
		if (lifeCount > 0) {
			if (calmForever == false) {
				if (desperate == false) {
					// The timer restarts only on the first switch, so repeated shooting events
					// don't keep pushing the next step back.
					CancelInvoke ("NextMove");
					InvokeRepeating ("NextMove", 0.25f, 0.25f);
				}
				desperate = true;
				movementInterval = 0.25f;
				// Only civilians within 6 units of the player along z may cry, with a one in three
				// chance, and canCry blocks repeats until CalmDown.
				if (Mathf.Abs (Player.controller.currentPlayerTile.z - currentCivilianTile.z) < 6) {
					int trigger = Random.Range (0,3);
					if (canCry == true && trigger == 0) {
						Invoke ("Cry", Random.Range (0.1f,0.75f));
						canCry = false;
					}
				}
			}
		}
	}

	void CalmDown () {
		if (lifeCount > 0) {
			if (calmForever == false) {
				lastLevel = Level.manager.levelCount;
				desperate = false;
				calmForever = true;
				// This restores a fixed 1.25 seconds, not the random value chosen in Start.
				movementInterval = 1.25f;
				CancelInvoke ("NextMove");
				InvokeRepeating ("NextMove", movementInterval, movementInterval);
				anim.SetTrigger ("walk");
				canCry = true;
			}
		}
	}

	void Cry () {
		if (female == false) {
			Audio.manager.Play ("scared");
		} else {
			Audio.manager.Play ("wScared");
		}
	}
}
