/*
 * Drives a grid-based player character from touch input. Awake reads the chosen character index
 * from PlayerPrefs and sets up stats, model, projectile and camera, and Start registers the player
 * in the level's target list. Update turns the first touch into a facing change while dragging, a
 * one-tile step or attack on a short release, or an attack after a hold. MoveTo advances
 * currentPlayerTile through the level's free-tile list and then checks the new tile for level
 * ends, chests, journal, gifts, purchase triggers, traps and loot. Attack scans the shot tile by
 * tile and sends each hit to Hit, which dispatches on the target's layer; damage to the player
 * goes through TakeDamage and Die, while timer coroutines throttle canMove and canShoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake, so whichever Player ran Awake last is the one other scripts
    /// reach.
    /// </summary>
    public static Player controller;
    /// <summary>
    /// Taken from Level.manager in Start; nothing that runs from Awake uses it.
    /// </summary>
    Level level;

    #region Variables
    #region Variables > Camera
    [Header ("Terceira pessoa")]
    public Transform mainCamera;
    /// <summary>
    /// When set, SetCharModel parents mainCamera to the player and switches it to a perspective
    /// view.
    /// </summary>
    public bool thirdPerson;
    #endregion
    #region Variables > Character
    [Header ("Detalhes do Jogador")]
    public int chosenChar;
    public Transform[] charModels;
    #endregion
    #region Variables > Avatar
    /// <summary>
    /// First child of the player; the character model is attached here, and Rotate turns this child
    /// rather than the player root.
    /// </summary>
    Transform mesh;
    public bool hasHat;
    public GameObject hat;
    #endregion
    #region Variables > Sounds
    /// <summary>
    /// Sound names handed to Audio.manager, filled from CharDetails for the chosen character.
    /// </summary>
    string attackSound;
    string hitSound;
    string ricochetSound;
    #endregion
    #region Variables > Animations
    public Animator animator;
    #endregion
    #region Variables > Fire
    /// <summary>
    /// Second child of the player; its children are flash sprites that Bang shows one at a time.
    /// </summary>
    Transform bang;
    public Animation gunFire;
    #endregion
    #region Variables > Weapon
    [Header ("Atributos de arma")]
    bool dualWeapons;
    /// <summary>
    /// When false, Attack stops scanning further tiles once any target has been hit.
    /// </summary>
    public bool penetratorBullet;
    bool hasFireArm;
    /// <summary>
    /// 0 front, 1 back, 2 left, 3 right, as set by Rotate; selects the axis and sign used by
    /// MoveBullet and Attack.
    /// </summary>
    int shootDirection;
    /// <summary>
    /// First child of holdSign; its children are aim markers, enabled per tile of range and turned
    /// by Rotate to face the aim.
    /// </summary>
    Transform shotLine;
    Transform charBulletPrefab;
    public Transform tomahawkPrefab;
    Animation bulletAnim;
    GameObject bulletMesh;
    #endregion
    #region Variables > Movement
    public GameObject holdSign;
    /// <summary>
    /// Seconds the current touch has lasted; 0.35 s separates a tap or swipe from a hold that fires
    /// on release, and it resets to 0 whenever no finger is down.
    /// </summary>
    float holdTime;
    public Vector2 startPos;
    public Vector2 endPos;
    public Vector2 direction;
    public bool directionChosen;
    /// <summary>
    /// Logical grid tile the player occupies or is heading to; MoveTo updates it before the
    /// transform catches up, so shots, traps and loot use the destination tile.
    /// </summary>
    public Vector3 currentPlayerTile;
    Vector3 rotation;
    /// <summary>
    /// Minimum finger travel in pixels, 2.5% of screen height; a 1920-pixel-tall screen gives 48
    /// pixels.
    /// </summary>
    float swipeDistance;
    Vector3 lastPlayerTile;
    /// <summary>
    /// Set while the player is carried to the next module after a level ends; Rotate then forces a
    /// front-facing aim.
    /// </summary>
    bool inTransit;
    /// <summary>
    /// Whether the last MoveTo actually stepped; the journal check requires it.
    /// </summary>
    bool didMove;
    #endregion
    #region Variables > Passive items
    /// <summary>
    /// Counts bumps into the gold chest: the window opens only when this is 0, and after the second
    /// bump it resets, so the window opens on every other bump.
    /// </summary>
    int chestWindowCount;
    #endregion
    #region Variables > Damage
    /// <summary>
    /// Targets hit so far in the current shot; Attack zeroes it when it stops a non-penetrating
    /// shot.
    /// </summary>
    int hits;
    /// <summary>
    /// Trace: shots 1–6 raise this to 6, the 7th sees 6, schedules Recharge and restarts at 1, so
    /// the reload sound then repeats every 6 shots for firearm characters.
    /// </summary>
    int shootCount;
    Vector3 damageArea;
    /// <summary>
    /// Index of the flash child shown last; Bang advances it with wraparound.
    /// </summary>
    int nextBang;
    GameObject shownBang;
    #endregion
    #region Variables > Bullets
    /// <summary>
    /// Which of the two bullet transforms the next shot uses; it only toggles when dualWeapons is
    /// set, otherwise it stays 0.
    /// </summary>
    int bulletNumber;
    Transform activeBullet;
    /// <summary>
    /// World point where MoveBullet stops the bullet: weaponRange tiles ahead plus the side offset.
    /// </summary>
    Vector3 finalBulletPosition;
    #endregion
    #region Variables > Constants & Effects
    public Transform explosion;
    public Transform sparks;
    public Transform rocks;
    public Transform boxCrash;
    public Transform cactusCrash;
    /// <summary>
    /// Scratch list that Explode fills with targets inside the blast square; it is cleared at the
    /// start of each explosion.
    /// </summary>
    public List<Transform> bombHitTarget;
    /// <summary>
    /// Blast square bounds, 1.5 units each way on x and z around the bomb; kept as fields so the
    /// player check after the target loop reuses them.
    /// </summary>
    Vector3 explosionAreaMax;
    Vector3 explosionAreaMin;
    #endregion
    #endregion

    #region  Internal Settings
        #region Settings > Life
        [Header ("Atributos de vida")]
        public int initialLifeCount = 3;
        /// <summary>
        /// Current lives; reset from initialLifeCount in SetCharModel and lowered by TakeDamage,
        /// which can push it below zero.
        /// </summary>
        public int lifeCount = 3;
        /// <summary>
        /// Life icons indexed from 0; icon lifeCount-1 is the last one still counted, and
        /// FixLifePosition recentres the rest.
        /// </summary>
        public GameObject[] lifeIcon = new GameObject[3];
        #endregion
        #region Settings > Attacks
        public int weaponRange = 4;
        public int weaponPower = 1;
        /// <summary>
        /// Seconds canShoot stays false after each attack; overwritten from CharDetails.
        /// </summary>
        float fireRate = 0.4f;
        public bool canShoot = true;
        bool hasBullet = true;
        public Transform[] bullet = new Transform[2];
        #endregion
        #region Settings > Movement
        [Header ("Atributos de movimentação")]
        float stepRate = 0.20f;
        public bool canMove = true;
        /// <summary>
        /// Units per second for MoveTo's slide, so one tile takes about 1/7 s.
        /// </summary>
        int movementSpeed = 7;
        /// <summary>
        /// Rotate multiplies this by 500, so the mesh turns at up to 2500 degrees per second and a
        /// 180° turn takes about 0.07 s.
        /// </summary>
        int rotationSpeed = 5;

        /// <summary>
        /// Unit steps on the x/z grid; MoveTo matches its argument against these by value, so
        /// Vector3.right and the like match as well.
        /// </summary>
        Vector3 moveFront = new Vector3(0,0,1);
        Vector3 moveBack = new Vector3(0,0,-1);
        Vector3 moveRight = new Vector3(1,0,0);
        Vector3 moveLeft = new Vector3(-1,0,0);

        /// <summary>
        /// Euler angles for each facing; Rotate maps them to shootDirection 0–3 by exact equality.
        /// </summary>
        Vector3 rotateFront = new Vector3(0,0,0);
        Vector3 rotateBack = new Vector3(0,180,0);
        Vector3 rotateRight = new Vector3(0,90,0);
        Vector3 rotateLeft = new Vector3(0,270,0);

        /// <summary>
        /// Sideways offset of the bullet's end point from the tile line, so the shot leaves from
        /// one side; MoveBullet rewrites one component per direction.
        /// </summary>
        Vector3 bulletVariation = new Vector3(.3f,0,.3f);
        /// <summary>
        /// Units per second, so a 4-tile shot takes about 0.2 s to finish.
        /// </summary>
        float bulletSpeed = 20.0f;

        #endregion
        #region Settings > Effects
        /// <summary>
        /// Flash sprites; SetBangs picks one of them through CharDetails.bangSprite.
        /// </summary>
        public Sprite[] bangSprites = new Sprite[3];
        #endregion
    #endregion


    /// <summary>
    /// Computes the swipe threshold, finds children by index (child 2 is the hold sign, and
    /// SetCharModel uses children 0 and 1), configures the character, and starts currentPlayerTile
    /// at the spawn position so MoveTo's first position test passes.
    /// </summary>
    void Awake ()
    {
        swipeDistance = Screen.height * 2.5f / 100;

        controller = this;
        holdSign = transform.GetChild (2).gameObject;
        // Must be found before SetCharModel, which enables the markers under shotLine.
        shotLine = holdSign.transform.GetChild (0);

        SetCharModel ();
        currentPlayerTile = transform.position;
    }

    void Start ()
    {
        // Read here rather than in Awake; adding the player to targetList lets Hit's player case
        // (layer 8) be reached by scans over that list.
        level = Level.manager;
        level.targetList.Add (transform);
    }

    /// <summary>
    /// Copies the chosen character's stats from the CharDetails tables, builds its model under
    /// mesh, and sets up the optional thrown projectile, hat, third-person camera and flash
    /// sprites.
    /// </summary>
    void SetCharModel ()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so character 0 is the default.
        chosenChar = PlayerPrefs.GetInt ("chosenChar");
        switch (chosenChar) {
            // Only index 4 gets a dedicated projectile prefab; other indexes leave
            // charBulletPrefab unset, and only index 4 instantiates it below.
            case 4:
 				charBulletPrefab = tomahawkPrefab;
                break;
                default:
 				break;
        }

        // Every table is indexed by chosenChar, so an index past any table's length throws here.
        initialLifeCount = CharDetails.initialLifeCount [chosenChar];
        weaponPower = CharDetails.weaponPower [chosenChar];
        weaponRange = CharDetails.weaponRange [chosenChar];
        fireRate = CharDetails.fireRate [chosenChar];
        hasHat = CharDetails.hasHat [chosenChar];
        attackSound = CharDetails.attackSound [chosenChar];
        ricochetSound = CharDetails.ricochetSound [chosenChar];
        hitSound = CharDetails.hitSound [chosenChar];
        hasBullet = CharDetails.hasBullet [chosenChar];
        hasFireArm = CharDetails.hasBullet [chosenChar];
        dualWeapons = CharDetails.dualWeapons [chosenChar];

        // Lives start full; SetLife then animates one icon per life.
        lifeCount = initialLifeCount;
        StartCoroutine (SetLife (initialLifeCount));

        mesh = gameObject.transform.GetChild (0);
        bang = gameObject.transform.GetChild (1);

        // A range of 1 shows no aim markers; otherwise weaponRange+1 markers are enabled (range 4
        // enables children 0–4), so shotLine needs at least that many children.
        if (weaponRange > 1) {
            for (int x = 0; x < weaponRange + 1; x++) {
                shotLine.GetChild (x).gameObject.SetActive (true);
            }
        }

        // The model comes from charModels at the same index, so that array must follow the
        // CharDetails order.
        Transform charModel = (Transform)Instantiate (charModels [chosenChar]);
        charModel.parent = mesh;
        charModel.localPosition = new Vector3 (0, 0, 0);

        // Read from mesh's first child, which is expected to be the model just attached.
        animator = mesh.GetChild (0).GetComponent<Animator> ();


        if (hasHat)
            hat = charModel.GetChild (0).GetChild (0).GetChild (0).gameObject;

        // Index 4's projectile is a separate animated object; its Animation and mesh are kept so
        // Attack can replay it and Hit can stop and hide it.
        if (chosenChar == 4) {
            Transform charBullet = (Transform)Instantiate (charBulletPrefab);
            bulletAnim = charBullet.GetComponent <Animation> ();
            bulletMesh = charBullet.GetChild (0).gameObject;
        }

        // The perspective camera sits 2.3 up and 2 behind, tilted 26.5° down, and moves with the
        // player; CameraController is turned off so it does not fight this parenting.
        if (thirdPerson) {
            mainCamera.parent = transform;
            mainCamera.localPosition = new Vector3 (0, 2.3f, -2);
            mainCamera.localRotation = Quaternion.Euler (26.5f, 0, 0);
            mainCamera.GetComponent <Camera>().orthographic = false;
            mainCamera.GetComponent <Camera>().fieldOfView = 95;
            mainCamera.GetComponent <CameraController>().enabled = false;
        }

        // The muzzle animation moves under mesh so it turns with the aim.
        gunFire.transform.parent = mesh;

        // Flash sprites are re-skinned only for characters without a bullet; others keep the
        // sprites the bang children already have.
        if (!hasBullet)
            SetBangs ();
    }

	/// <summary>
	/// Plays the gain animation on the first lifeQuantity icons at 0.35 s intervals (3 lives take
	/// about 1.05 s), then recentres them; lifeQuantity must not exceed lifeIcon's length.
	/// </summary>
	public IEnumerator SetLife (int lifeQuantity) {
        for (int k = 0; k < lifeQuantity; k++) {
            yield return new WaitForSeconds(0.35f);
            lifeIcon[k].GetComponent<Animation>().Play("lifeGain");
        }
       StartCoroutine(FixLifePosition());
    }
    #region Behaviour
    /// <summary>
    /// Reads only the first touch, and only while the game has started and is not paused; the phase
    /// switch handles drag and release, and the pass after it turns a short released touch into a
    /// step or an attack.
    /// </summary>
    void Update ()
    {
        if (Game.manager.hasStarted && !Game.manager.isPaused) {
            if (Input.touchCount > 0) {
                Touch touch = Input.GetTouch (0);
                // Added before the phase switch, so the release frame's time counts toward the
                // 0.35 s test.
                holdTime += 1 * Time.deltaTime;

                switch (touch.phase) {
                    case TouchPhase.Began:
                        startPos = touch.position;
                        // Cleared at touch start so the move/attack pass below waits for release.
                        directionChosen = false;
                        // The hold animation is skipped once lives are gone.
                        if (lifeCount > 0)
                            animator.SetTrigger ("hold");
                        break;
                    case TouchPhase.Moved:
                        endPos = touch.position;
                        direction = endPos - startPos;
                        // Past the threshold, a drag only changes facing, and the dominant axis
                        // decides: a drag of (60, -20) pixels turns right.
                        if (Mathf.Abs (direction.x) > swipeDistance || Mathf.Abs (direction.y) > swipeDistance) {
                            if (Mathf.Abs (direction.x) > Mathf.Abs (direction.y)) { // mouse Horizontal pass
                                if (direction.x < 0) {
                                    StartCoroutine (Rotate (rotateLeft));
                                } else if (direction.x > 0) {
                                    StartCoroutine (Rotate (rotateRight));
                                }
                            } else { // mouse Vertical pass
                                if (direction.y < 0) {
                                    StartCoroutine (Rotate (rotateBack));
                                } else if (direction.y > 0) {
                                    StartCoroutine (Rotate (rotateFront));
                                }
                            }
                        }
                        break;
                    case TouchPhase.Ended:
                        // Marks release; the pass below acts on it in this same frame.
                        directionChosen = true;
                        // Releasing after a long hold fires in the current facing; the tap/swipe
                        // pass below is skipped because holdTime is over 0.35 s.
                        if (holdTime > 0.35f)
                            StartCoroutine (Attack ());

                        if (lifeCount <= 0)
                            animator.SetTrigger ("fall");
                        break;
                }

                // Runs every frame of a short touch but acts only after release: a swipe steps one
                // tile along the dominant axis (MoveTo also turns the mesh), and a release within
                // swipeDistance of the start counts as a tap and attacks.
                if (holdTime <= 0.35f) {
                    if (directionChosen) {
                        endPos = touch.position;
                        direction = endPos - startPos;
                        if (Mathf.Abs (direction.x) > swipeDistance || Mathf.Abs (direction.y) > swipeDistance) {
                            if (Mathf.Abs (direction.x) > Mathf.Abs (direction.y)) { // mouse Horizontal pass
                                if (direction.x > 0) {
                                    StartCoroutine (MoveTo (moveRight));
                                }

                                if (direction.x < 0) {
                                    StartCoroutine (MoveTo (moveLeft));
                                }
                            } else { // mouse Vertical pass
                                if (direction.y < 0) {
                                    StartCoroutine (MoveTo (moveBack));
                                }

                                if (direction.y > 0) {
                                    StartCoroutine (MoveTo (moveFront));
                                }
                            }
                        } else {
                            StartCoroutine (Attack ());
                        }
                    }
                } else {
                    // The hold indicator and its aim markers stay visible until all fingers lift.
                    holdSign.SetActive (true);
                }
            } else {
                // With no finger down, the hold timer resets and the indicator hides.
                holdTime = 0;
                holdSign.SetActive (false);
            }
        } 
    }
    #endregion

    #region Attack
	/// <summary>
	/// Sets the facing and shootDirection from the target angle, aims shotLine at once, then turns
	/// mesh a step per frame until it matches. The shootDir argument only counts when newRotation
	/// matches none of the four facings. Several Rotate coroutines can run together, and each
	/// chases the shared rotation field, so the latest call wins.
	/// </summary>
	IEnumerator Rotate (Vector3 newRotation, int shootDir = 0)
	{
        if (newRotation == rotateFront) { // Rotação para frente
            shootDir = 0;
        } else if (newRotation == rotateBack) { // Rotação para trás
            shootDir = 1;
        } else if (newRotation == rotateLeft) { // Rotação para esquerda
            shootDir = 2;
        } else if (newRotation == rotateRight) { // Rotação para direita
            shootDir = 3;
        } 

        rotation = newRotation;
        shootDirection = shootDir;

        // While the player is carried to the next module, the aim is forced to front, overriding
        // the requested turn.
        if (inTransit) {
            rotation = rotateFront;
            shootDirection = 0;
        }

        shotLine.rotation = Quaternion.Euler (rotation);

		// Unity's quaternion comparison is approximate, so the loop ends once RotateTowards lands
		// within tolerance.
		while (mesh.transform.rotation != Quaternion.Euler (rotation)) {
			yield return 0;
            mesh.transform.rotation = Quaternion.RotateTowards (mesh.transform.rotation, 
                                                                Quaternion.Euler (rotation), 
                                                                rotationSpeed * 500 * Time.deltaTime);
		}
	}

    #region Movara
    /// <summary>
    /// Steps one tile when canMove, or exception for forced moves such as horse kicks, allows it.
    /// The target tile is removed from level.freeTiles before the slide and the old tile is
    /// returned after arrival. A blocked step opens the chest window or attacks an enemy standing
    /// there. Either way the tile is then checked for journal, gift, purchase triggers and traps,
    /// and finally loot. Passing shouldRotate as false keeps the current facing.
    /// </summary>
    public IEnumerator MoveTo (Vector3 nextMove, bool exception = false, bool shouldRotate = true)
        { 
        if (canMove || exception) {

            if (shouldRotate) { // Should rotate set true by default
                if (nextMove == moveRight) { // Mirar para direita
                    StartCoroutine (Rotate (rotateRight));
                }
                else if (nextMove == moveLeft) { // Mirar para esquerda
                    StartCoroutine (Rotate (rotateLeft));
                }
                else if (nextMove == moveFront) { // Mirar para frente
                    StartCoroutine (Rotate (rotateFront));
                }
                else if (nextMove == moveBack) { // Mirar para trás
                    StartCoroutine (Rotate (rotateBack));
                }
            }

            // The step timer starts on every call that passes the gate, even when the step turns
            // out to be blocked.
            StartCoroutine (SetMovementTimer ());

            // O jogador está na posição inicial
            if (transform.position == currentPlayerTile) {
                lastPlayerTile = currentPlayerTile;
                // Se o seguinte bloco estiver livre
                if (level.isTileFree (currentPlayerTile + nextMove)) {
                    animator.SetTrigger ("walk");

                    currentPlayerTile += nextMove; // Próxima posição = atual + o movimento
                    level.freeTiles.Remove (currentPlayerTile); // Remove da lista de posições livres

                    // Se o jogador está numa das tiles que criam uma nova fase
                    for (int i = 0; i < level.lastTile.Count; i++) {
                        if (level.lastTile[i].position == currentPlayerTile) {
                            level.lastTile[i].GetComponent<LastTile>().SetNewTheme();
                            Level.manager.newModulePosition 
                                = new Vector3 (transform.position.x, 
                                            transform.position.y, 
                                            transform.position.z + Level.defaultDistance);

                            if (level.enemyCount <= 0) {
                                if (!level.tutorial)
                                    level.NewLevel ();
                                else
                                    level.NewTutorial ();

                                // Set before the slide so Rotate keeps a front facing during the
                                // carry; cleared after arrival.
                                inTransit = true;
                                // Only x and z are redirected; y keeps the current tile's height.
                                currentPlayerTile.x = Level.manager.firstTilePosition.x;
                                currentPlayerTile.z = Level.manager.firstTilePosition.z;

                                if (level.troubleTime)
                                    level.StartTrouble();

                                // Counted only when level.levelCount is above 0 at this point.
                                if (level.levelCount > 0) Stats.manager.completedLevels += 1;
                            }
                        }
                    }

                    // MoveTowards returns the target exactly once within one frame's distance, so
                    // this loop always reaches the tile and ends.
                    while (transform.position != currentPlayerTile) {
                        yield return 0;
                        transform.position = Vector3.MoveTowards (transform.position, 
                                                                  currentPlayerTile, 
                                                                  movementSpeed * Time.deltaTime); // Movimento para a nova posição
                    }

                    didMove = true;
                    GameEvents.manager.PlayerMove ();

                    // If lives ran out during the step, the fall animation plays now that the
                    // player has stopped.
                    if (lifeCount <= 0) //fall animation
                        animator.SetTrigger ("fall");
                    if (inTransit)
                        inTransit = false;

                    // The old tile is released only after arrival, so nothing can move into it
                    // mid-slide.
                    level.freeTiles.Add (lastPlayerTile);
                } else { // Caso o bloco ADIANTE esteja OCUPADO
                    didMove = false;
                    // Compares the blocked tile with the chest's position; chestWindowCount
                    // controls whether the window shows.
                    if (Level.manager.goldChest != null && currentPlayerTile + nextMove == Level.manager.goldChest.position) {
                        if (chestWindowCount == 0) {
                            Debug.Log ("Found a gold chest!");
                            Game.manager.ShowChestWindow ();
                        }
                        chestWindowCount++;
                    } else if (level.targetList.Count > 0) {
                        for (int t = 0; t < level.targetList.Count; t++) {
                            if (level.targetList[t].gameObject.layer == 9) { // Se é enemigo
                                Transform enemy = level.targetList[t].transform;
                                if (enemy.position == currentPlayerTile + nextMove) { // Se o inimigo está no lugar aonde pretendia ir
                                    StartCoroutine (Attack ());
                                }
                            }
                        }
                    }
                }

                // The second bump resets the counter, so the next bump shows the window again.
                if (chestWindowCount > 1)
                    chestWindowCount = 0;

                // The journal opens only after an actual step onto it, and pausing the game is
                // what presents it.
                if (didMove && level.journal != null && level.journal.position == currentPlayerTile) {
                    level.journal.GetChild(0).gameObject.SetActive(false);
                    Game.manager.Pause(true);
                }

                // The gift is collected through its parent's Gift component; unlike the journal,
                // this does not require a step.
                if (level.gift != null && level.gift.position == currentPlayerTile) {
                    level.gift.parent.GetComponent <Gift>().TakeGift ();
                }

                // A trigger on the tile fires once, because TriggerPurchase removes it from
                // triggerList and hides it.
                if (level.triggerList.Count > 0) {
                    for (int t = 0; t < level.triggerList.Count; t++) {
                        Transform trigger = level.triggerList [t];
                        if (trigger.position == currentPlayerTile) {
                            TriggerPurchase (trigger);
                        }
                    }
                }

                // Each trap object on the tile is handled in its own coroutine, so delayed traps
                // do not hold up this method.
                if (level.trapList.Count > 0) {
                    for (int t = 0; t < level.trapList.Count; t++) {
                        Transform trap = level.trapList[t];
                        if (trap.position == currentPlayerTile) {
                            StartCoroutine(GetTrapped (trap));
                        }
                    }
                }

            }

            // Runs on every call that passes the gate, including mid-slide calls, comparing loot
            // with the logical tile.
            if (level.lootInScene.Count > 0)
				CheckLoot ();
        }
    }
    #endregion

    #region Trigger
    /// <summary>
    /// Starts the purchase for the trigger's character and flags it in Stats, then removes and
    /// hides the trigger so it cannot fire again.
    /// </summary>
    void TriggerPurchase (Transform trigger)
    {
        PurchaseTrigger pt = trigger.GetComponent <PurchaseTrigger>();
        Debug.Log ("<color=cyan>Passed on purchase trigger: " +CharDetails.name[pt.characterNumber] +"</color>", trigger.gameObject);
        Stats.manager.IAPcharacterTriggered = true;

        pt.PurchaseThis ();
        level.triggerList.Remove (trigger);
        trigger.gameObject.SetActive (false);
    }
    #endregion

    /// <summary>
    /// Reacts by trap layer. A bear trap (17) costs 3 lives and is disabled. A horse (12) or snake
    /// (22) first plays a warning sound, waits 0.5 s or 0.75 s, and strikes only if the player is
    /// still on that tile, so a quick step escapes. A horse kick also forces a one-tile move away
    /// from the horse without turning, through MoveTo's exception path.
    /// </summary>
    IEnumerator GetTrapped (Transform trap)
    {
        if (lifeCount > 0) {
            switch (trap.gameObject.layer) {
                case 17: // TRAP
                    TakeDamage (3);
                    trap.GetComponent <Trap>().Close ();
                    trap.GetComponent<Trap>().DisableTrap ();
                    Stats.manager.traps += 1;
                    Debug.Log ("<color=red>Player killed by bear trap!</color>", trap);
                    break;
                case 12: // HORSE
                    Audio.manager.Play ("horseSnort");
                    yield return new WaitForSeconds (0.5f);
                    Transform horse = trap.parent;
                    horse.GetChild (0).GetComponent<Animator>().SetTrigger ("kick");

                    if (trap.position == currentPlayerTile) {
                        TakeDamage (1);
                        Stats.manager.horseKicks += 1;
                        Audio.manager.Play ("kick");
                        Debug.Log ("<color=red>Kicked by a horse!</color>", trap);

                        // The push goes away from the horse, testing x before z: a horse at x 2
                        // and a player at x 3 push the player right to x 4.
                        if (horse.position.x < currentPlayerTile.x) {
                            StartCoroutine (MoveTo (Vector3.right, true, false));
                        } else if (horse.position.x > currentPlayerTile.x) {
                            StartCoroutine (MoveTo (Vector3.left, true, false));
                        } else if (horse.position.z < currentPlayerTile.z) {
                            StartCoroutine (MoveTo (Vector3.forward, true, false));
                        } else if (horse.position.z > currentPlayerTile.z) {
                            StartCoroutine (MoveTo (Vector3.back, true, false));
                        }
                    }

                    break;
                case 22: // SNAKE
                    Audio.manager.Play ("snakeRattle");
                    yield return new WaitForSeconds (0.75f);
                    if (trap.position == currentPlayerTile && lifeCount > 0) {
                        Transform snake = trap.parent;
                        snake.GetChild (0).GetChild (0).GetComponent<Animator>().SetTrigger ("attack");
                        TakeDamage (1);
                        Stats.manager.snakeBites += 1;
                        Audio.manager.Play ("snakeAttack");
                        Debug.Log ("<color=red>Bitten by a snake!</color>", trap);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Collects loot on the player's tile: it hides the item, removes it from lootInScene (the same
    /// list as lootList), and adds 5 to the balance if the name matches the first pooled loot
    /// prefab, otherwise 1.
    /// </summary>
    void CheckLoot ()
    {
        List<Transform> lootList = level.lootInScene;

        for (int c = 0; c < lootList.Count; c++) {
            Transform loot = lootList [c];
            if (loot.position == currentPlayerTile) {
                loot.gameObject.SetActive (false);
                level.lootInScene.Remove (loot);
                if (loot.name == ObjectPool.manager.loot [0].name) {
                    Stats.manager.ChangeBalance (5);
                    Debug.Log ("<color=lime>Got loot: $ 5</color>");
                } else {
                    Stats.manager.ChangeBalance (1);
                    Debug.Log ("<color=lime>Got loot: $ 1</color>");
                }
            }
        }
    }

    //----------------------------------------
    // BULLET

    IEnumerator MoveBullet (int bulletNumber = 0)
    { // Efeito do tiro em si
        // Visual only: the bullet flies from the tile to weaponRange tiles ahead and then hides;
        // Attack's tile scan decides the hits.
        activeBullet = bullet [bulletNumber];
        activeBullet.gameObject.SetActive (true);
        activeBullet.position = currentPlayerTile;

        // The side offset is perpendicular to the shot, ±0.3 on x for front and back and on z for
        // left and right; single-weapon characters get a fixed side, e.g. front with range 4 from
        // (2,0,5) ends at (2.3,0,9).
        if (shootDirection == 0) {
            if (!dualWeapons) {
                bulletVariation.x = +.3f;
            }
            bulletVariation.z = 0;
            finalBulletPosition = currentPlayerTile + moveFront * weaponRange + new Vector3 (bulletVariation.x, 0, bulletVariation.z);
            activeBullet.rotation = Quaternion.Euler (rotateFront);
        } // atirar em frente
        if (shootDirection == 1) {
            if (!dualWeapons) {
                bulletVariation.x = -.3f;
            }
            bulletVariation.z = 0;
            finalBulletPosition = currentPlayerTile + moveBack * weaponRange + new Vector3 (bulletVariation.x, 0, bulletVariation.z);
            activeBullet.rotation = Quaternion.Euler (rotateBack);
        } // atirar atrás
        if (shootDirection == 2) {
            if (!dualWeapons) {
                bulletVariation.z = +.3f;
            }
            bulletVariation.x = 0;
            finalBulletPosition = currentPlayerTile + moveLeft * weaponRange + new Vector3 (bulletVariation.x, 0, bulletVariation.z);
            activeBullet.rotation = Quaternion.Euler (rotateLeft);
        } // atirar à esquerda
        if (shootDirection == 3) {
            if (!dualWeapons) {
                bulletVariation.z = -.3f;
            }
            bulletVariation.x = 0;
            finalBulletPosition = currentPlayerTile + moveRight * weaponRange + new Vector3 (bulletVariation.x, 0, bulletVariation.z);
            activeBullet.rotation = Quaternion.Euler (rotateRight);
        } // atirar à direita

        // Even if Attack hides the bullet on impact, this loop still runs to the end point before
        // resetting it.
        while (activeBullet.position != finalBulletPosition) {
            yield return 0;
            activeBullet.position = Vector3.MoveTowards (activeBullet.position, finalBulletPosition, bulletSpeed * Time.deltaTime);
        }

        activeBullet.gameObject.SetActive (false);
        // Parked at the origin until the next shot.
        activeBullet.position = Vector3.zero;
    }

    /// <summary>
    /// Fires one shot if canShoot allows, starting the fire-rate timer first so later calls in the
    /// same frame are refused. It plays the effects, picks the bullet, and launches the visual
    /// bullet. It then scans tiles 1 to weaponRange ahead every 0.05 s, calling Hit for each target
    /// within half a tile of that tile's centre.
    /// </summary>
    IEnumerator Attack ()
    { 
        if (canShoot) {
            GameEvents.manager.StartShooting ();
            GameEvents.manager.PlayerAttack ();

            StartCoroutine (SetFireRateTimer ());
            animator.SetTrigger ("attack");

            if (hasFireArm)
                gunFire.Play ();

            Audio.manager.Play (attackSound);

            // Index 4's projectile starts at the mesh origin with no rotation, then is detached so
            // its animation plays in world space instead of following the player.
            if (chosenChar == 4) {
                bulletAnim.transform.parent = mesh;
                bulletAnim.transform.localPosition = Vector3.zero;
                bulletAnim.transform.localRotation = Quaternion.Euler (Vector3.zero);
                bulletAnim.Play ();
                bulletAnim.transform.parent = null;
            }

            if (shootCount == 6 && hasFireArm) {
                Invoke ("Recharge", 0.6f);
                shootCount = 0;
            }
            shootCount++;

            List<Transform> targetList = level.targetList;

            if (hasBullet) {
                if (dualWeapons){
                    if (bulletNumber == 0)
                        bulletNumber = 1;
                    else
                        bulletNumber = 0;
                }

                StartCoroutine (MoveBullet (bulletNumber));
            }

            // Character index 2 shows its flash from Hit instead, only when something is hit.
            if (chosenChar != 2)
                StartCoroutine (Bang ());


            // Damage moves outward one tile at a time, so range 4 takes at least 0.2 s to reach
            // the last tile.
            for (int bulletPosition = 1; bulletPosition <= weaponRange; bulletPosition++) {
                yield return new WaitForSeconds (0.05f);
                for (int tc = 0; tc < targetList.Count; tc++) {
                    Transform target = targetList [tc];
                    switch (shootDirection) {
                        case 0:
                            damageArea = new Vector3 (currentPlayerTile.x, 0, currentPlayerTile.z + bulletPosition); 
                            break; // atirar em frente
                        case 1:
                            damageArea = new Vector3 (currentPlayerTile.x, 0, currentPlayerTile.z - bulletPosition); 
                            break; // atirar atrás
                        case 2:
                            damageArea = new Vector3 (currentPlayerTile.x - bulletPosition, 0, currentPlayerTile.z); 
                            break; // atirar à esquerda
                        case 3:
                            damageArea = new Vector3 (currentPlayerTile.x + bulletPosition, 0, currentPlayerTile.z); 
                            break; // atirar à direita
                    }
                    // A half-tile square around the tile centre, inclusive at the edges; height is
                    // ignored.
                    Vector3 damageAreaMax = damageArea + new Vector3 (.5f, 0, .5f);
                    Vector3 damageAreaMin = damageArea - new Vector3 (.5f, 0, .5f);
                    
                    if (target.position.x <= damageAreaMax.x) {
                        if (target.position.x >= damageAreaMin.x) {
                            if (target.position.z <= damageAreaMax.z) {
                                if (target.position.z >= damageAreaMin.z) {
                                    // Hides the visual bullet on impact.
                                    if (hasBullet)
                                        activeBullet.gameObject.SetActive (false);
                                    // Passes the player as attacker so Hit credits stats and karma
                                    // to the player.
                                    Hit (target, transform, weaponPower, hitSound, ricochetSound, weaponRange);
                                    hits += 1;
                                }
                            }
                        }
                    }
                }

                if (!penetratorBullet && hits > 0)
                {
                    hits = 0;
					break;
                }
            }
        }
    }

    /// <summary>
    /// canShoot is cleared as soon as this starts, since StartCoroutine runs up to the first yield,
    /// so a second Attack in the same frame is blocked.
    /// </summary>
    IEnumerator SetFireRateTimer ()
    {
        canShoot = false;
        yield return new WaitForSeconds (fireRate);
        canShoot = true;
    }

    /// <summary>
    /// Cleared as soon as this starts, like the fire-rate timer, so MoveTo calls within stepRate
    /// seconds are refused unless they pass exception.
    /// </summary>
    IEnumerator SetMovementTimer ()
    {
        canMove = false;
        yield return new WaitForSeconds (stepRate);
        canMove = true;
    }

    /// <summary>
    /// Invoked by name 0.6 s after a reload is due; it only plays the reload sound.
    /// </summary>
    void Recharge ()
    {
        Audio.manager.Play ("recharge");
    }
    #endregion

    #region Hit
    /// <summary>
    /// Resolves one hit by the target's layer. The attacker counts as an enemy when it is any
    /// transform other than this one, as the player when it is this transform, and as neither when
    /// null, as explosions pass it, which skips all credit and blame. Each case updates stats,
    /// karma or the enemy's missedShots, and layer-0 targets skip the final hit sound.
    /// </summary>
    public void Hit (Transform target, Transform attacker, int damageAmount = 1, string hitSFX = null, string ricochetSFX = "ricochet", int range = 1)
    {
        bool attackerIsEnemy = false;
        bool attackerIsPlayer = false;
        
        if (attacker != transform && attacker != null) { 
            attackerIsEnemy = true;
        } else if (attacker == transform) {
            attackerIsPlayer = true;
        }

        // Character index 2's flash shows on every hit not made by an enemy, including explosion
        // hits.
        if (attackerIsEnemy) { Debug.Log ("<i><color=brown>Enemy attacked " + target.name + "</color></i>", target); } 
        else { if (chosenChar == 2) { StartCoroutine (Bang ()); } Debug.Log ("<i><color=darkblue>Player attacked " + target.name + "</color></i>", target); }

        switch (target.gameObject.layer) {
            case 8: // Player
                if (attackerIsEnemy)
                    TakeDamage (damageAmount);
                break;
            case 9: // Enemy
                // An enemy never damages itself.
                if (attacker != target) {
                    target.GetComponent<Enemy>().TakeDamage (damageAmount);
                    // Hitting a police enemy changes karma by 1 whoever the attacker is.
                    if (target.GetComponent<Enemy>().police)
                        level.ChangeKarma (1);
                }
                break;
            case 10: // Cactus
                cactusCrash.position = target.position;
                cactusCrash.GetChild (0).GetComponent<ParticleSystem>().Play ();
                target.GetChild (0).gameObject.SetActive (false);
                // Integer Random.Range excludes its maximum, so one of children 1–3 becomes the
                // broken cactus.
                target.GetChild (Random.Range (1, 4)).gameObject.SetActive (true);
                level.targetList.Remove (target);
                Audio.manager.Play ("cactus");
                if (attacker == transform)
                    Stats.manager.destroyedCactus += 1;
                break;
            case 11: // Props
                // Bullet characters also get sparks and a different ricochet sound off the well.
                if (target.name == "well") {
                    Audio.manager.Play ("bucket");
                    if (hasBullet) {
                        ricochetSFX = "ricochet03";
                        sparks.position = target.position;
                        sparks.GetChild (0).GetComponent<ParticleSystem>().Play ();
                    }
                    target.GetComponent<Animator>().SetTrigger ("hit");
                } else if (target.name == "safe" || target.name == "giftSafe") {
                    sparks.position = target.position;
                    sparks.GetChild (0).GetComponent<ParticleSystem>().Play ();
                } else if (target.name == "rock") {
                    rocks.position = target.position;
                    rocks.GetChild (0).GetComponent<ParticleSystem>().Play ();
                }
                // Every prop plays the ricochet, using the sound swapped above for the well.
                Audio.manager.Play (ricochetSFX);

                if (attackerIsEnemy) {
                    attacker.GetComponent<Enemy>().missedShots += 1;
                }

                if (attackerIsPlayer) {
                    Stats.manager.hardHits += 1;
                    // Unlocks at 5 hard hits or more, so the unlock is sent again on every later
                    // hard hit.
                    if (Stats.manager.hardHits >= 5)
                        Achievements.Unlock ("YOUR_ACHIEVEMENT_ID", 100);
                }
                break;
            case 12: // Horse
                if (attackerIsEnemy)
                    attacker.GetComponent<Enemy>().missedShots += 1;
                Audio.manager.Play ("horse");
                level.DropBlood (target.position, 0);
                if (attackerIsPlayer)
                    level.ChangeKarma (1);
                break;
            case 13: // Barrel
                // Removed from targetList before Explode scans it, so a barrel cannot hit itself,
                // and each barrel in a chain explodes once.
                level.targetList.Remove (target);
                StartCoroutine (Explode (target));
                explosion.position = target.position;
                explosion.GetChild (0).GetComponent<ParticleSystem>().Play ();
                explosion.GetChild (1).GetComponent<ParticleSystem>().Play ();
                Audio.manager.Play ("bomb");
                if (attackerIsPlayer)
                    Stats.manager.explodedBarrels += 1;
                break;
            case 15: // Animal
			    Animal animal = target.GetComponent<Animal> ();
                if (attackerIsPlayer)
                    Stats.manager.killedInnocents += 1;
                animal.TakeDamage (damageAmount);
                if (attackerIsPlayer && animal.coyote)
                    level.ChangeKarma (1);
                break;
            case 18: // Box
                boxCrash.position = target.position;
                boxCrash.GetComponent <ParticleSystem>().Play ();
                target.GetChild (0).gameObject.SetActive (false);
                target.GetChild (1).gameObject.SetActive (true);
                // The box's tile becomes walkable and loot drops there; Random.Range(0, 2) yields
                // 0 or 1.
                level.targetList.Remove (target);
                level.freeTiles.Add (target.position);
                Audio.manager.Play ("box");
                level.DropLoot (target.position, Random.Range (0, 2), 3);
                if (attackerIsPlayer)
                    Stats.manager.destroyedBoxes += 1;
                break;
            case 19: // Piano
                target.GetComponent <Piano>().Fall ();
                if (attackerIsPlayer)
                    level.ChangeKarma (1);
                break;
            case 20: // Civilian
                if (attackerIsPlayer)
                    Stats.manager.killedInnocents += 1;

                if (target.GetComponent <Civilian>() != null)
                    target.GetComponent <Civilian>().TakeDamage (damageAmount);
                else if (target.GetComponent <DemoChar>() != null)
                    target.GetComponent <DemoChar>().TakeDamage (damageAmount);

                if (attackerIsPlayer)
                    level.ChangeKarma (1);

                break;
            case 21: // Tutorial Target
                // Tutorial targets lower the enemy count, which MoveTo checks at the end tiles.
                Level.manager.enemyCount -= 1;
                Audio.manager.Play ("woodHit");
                target.GetComponent <TutorialTarget>().Fall ();
                break;
        }

        // Any hit stops index 4's projectile animation and hides its mesh.
        if (chosenChar == 4) {
            bulletAnim.Stop ();
            bulletAnim.Rewind ();
            bulletMesh.SetActive (false);
        }

        if (target.gameObject.layer != 0)
            Audio.manager.Play (hitSFX);
    }

    /// <summary>
    /// Plays the level camera's animation and swaps the barrel's visuals. After 0.3 s it frees the
    /// barrel's tile and hits every target strictly inside a 3×3-tile square for 2 damage with no
    /// attacker. The player is checked by tile against the same square: a barrel at (4,0,4) reaches
    /// tiles 3–5 on x and z.
    /// </summary>
    public IEnumerator Explode (Transform bomb)
    {
        Vector3 bombPosition = bomb.position;

        level.mainCamera.GetComponent <Animation>().Play ();
        bomb.GetChild (0).gameObject.SetActive (false);
        bomb.GetChild (2).gameObject.SetActive (true);
        yield return new WaitForSeconds (0.3f);
        bomb.GetChild (1).gameObject.SetActive (true);

        // Targets are collected first and hit afterwards, because Hit can remove entries from
        // targetList while it is being scanned.
        bombHitTarget.Clear ();
        List<Transform> targetList = level.targetList;
        level.freeTiles.Add (bombPosition);

        for (int tc = 0; tc < targetList.Count; tc++) {
            Transform target = targetList [tc];
            explosionAreaMax = bombPosition + new Vector3 (1.5f, 0, 1.5f);
            explosionAreaMin = bombPosition - new Vector3 (1.5f, 0, 1.5f);

            if (target.position.x < explosionAreaMax.x) {
                if (target.position.x > explosionAreaMin.x) {
                    if (target.position.z < explosionAreaMax.z) {
                        if (target.position.z > explosionAreaMin.z) {
                            bombHitTarget.Add (target);
                        }
                    }
                }
            }
        }

        for (int b = 0; b < bombHitTarget.Count; b++) {
            Hit (bombHitTarget [b], null, 2);
        }

        if (currentPlayerTile.x < explosionAreaMax.x){
            if (currentPlayerTile.x > explosionAreaMin.x){
                if (currentPlayerTile.z < explosionAreaMax.z){
                    if (currentPlayerTile.z > explosionAreaMin.z){
                        TakeDamage (2);
                    }
                }
            }
        }
    }
    #endregion

    #region Life
    /// <summary>
    /// Ignored once lives are gone or in god mode. Icon animations use the amount before trouble
    /// time triples it: 1 damage at 3 lives in trouble time plays loss on icon 2 and lowers
    /// lifeCount to 0, which starts Die.
    /// </summary>
    public void TakeDamage (int damageAmount = 1)
    {
        if (lifeCount > 0 && !Game.manager.godMode)
        {
            level.DropBlood (currentPlayerTile, 0);
            for (int l = 0; l < damageAmount; l++) {
                // Keeps the icon index from dropping below 0 when damage exceeds lives: 3 damage
                // at 2 lives animates icons 1 and 0.
                if (lifeCount - 1 - l >= 0)
                    lifeIcon [lifeCount - 1 - l].GetComponent<Animation>().Play ("lifeLoss");
            }

            if (Level.manager.troubleTime)
                damageAmount *= 3;

            if (lifeCount > 0)
                lifeCount -= damageAmount;

            if (lifeCount <= 0) {
                if (chosenChar == 1) {
                    Audio.manager.Play ("mexicanFall");
                }
                StartCoroutine (Die ());
            }

            Debug.Log ("<color=red>Player took: "+damageAmount+" of damage</color>");
            StartCoroutine (FixLifePosition ());

            // The hat is lost on the first damage taken.
            if (hasHat) {
                hat.SetActive (false);
            }
        }
    }

    /// <summary>
    /// After the animations settle, spaces the remaining icons 90 units apart: three at -90/0/90,
    /// two at ±45, one at 0; any other count leaves them unchanged.
    /// </summary>
    IEnumerator FixLifePosition ()
    {
        yield return new WaitForSeconds (0.35f);
        if (lifeCount == 3) {
            lifeIcon [0].transform.localPosition = new Vector3 (-90, 0, 0);
            lifeIcon [1].transform.localPosition = new Vector3 (0, 0, 0);
            lifeIcon [2].transform.localPosition = new Vector3 (90, 0, 0);
        }
        if (lifeCount == 2) {
            lifeIcon [0].transform.localPosition = new Vector3 (-45, 0, 0);
            lifeIcon [1].transform.localPosition = new Vector3 (45, 0, 0);
        }
        if (lifeCount == 1) {
            lifeIcon [0].transform.localPosition = new Vector3 (0, 0, 0);
        }
    }
        
    /// <summary>
    /// Hides every icon and disables this component, so Update stops reading touches, and blocks
    /// moving and shooting. After 1 s it asks the game to show the second-chance screen; coroutines
    /// already running keep going, because disabling a MonoBehaviour does not stop them.
    /// </summary>
    IEnumerator Die ()
    {
        for (int k = 0; k < initialLifeCount; k++)
            lifeIcon [k].transform.localScale = Vector2.zero;

        Debug.Log ("<color=red>Player died!</color>", gameObject);
        this.enabled = false;
        canMove = false;
        canShoot = false;
        animator.SetTrigger ("fall");
        level.DropBlood (currentPlayerTile, 1);
        yield return new WaitForSeconds (1);
        Game.manager.ShowSecondChance ();
    }
    #endregion

    #region Effects
    /// <summary>
    /// Gives every flash child the sprite CharDetails.bangSprite picks for this character.
    /// </summary>
    void SetBangs () {
        for (int f = 0; f < bang.childCount; f++) {
            bang.GetChild (f).GetComponent<SpriteRenderer>().sprite = bangSprites[CharDetails.bangSprite[chosenChar]];
        }
    }

    /// <summary>
    /// Hides the previous flash, advances with wraparound (with 3 children the first call shows
    /// child 1, then 2, then 0), and shows it for 0.35 s; rapid calls hide the earlier flash early,
    /// so only one shows.
    /// </summary>
    IEnumerator Bang ()
    {
        if (shownBang != null) {
            shownBang.SetActive (false);
        }

        if (nextBang < bang.childCount - 1) {
            nextBang += 1;
        } else {
            nextBang = 0;
        }

        shownBang = bang.GetChild (nextBang).gameObject;
        shownBang.SetActive (true);
        yield return new WaitForSeconds (0.35f);
        shownBang.SetActive (false);
    }

    /// <summary>
    /// Editor-only marker: a magenta sphere half a unit above the player's position.
    /// </summary>
    void OnDrawGizmos ()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere (transform.position + Vector3.up / 2, 0.35f);
    }
    #endregion
} 
