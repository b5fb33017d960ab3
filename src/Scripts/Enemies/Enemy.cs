/*
 * A grid-based enemy for a Unity level: it registers itself with the level, then on a fixed timer
 * picks a tile step or an attack. When the player shares its row or column, the enemy faces that
 * way. Otherwise it picks a direction by chance or by comparing its distance to the player on each
 * axis. Moves and rotations run as coroutines. Attacks sweep a damage box one tile at a time
 * through the level's target list and call the player controller's Hit on each target inside.
 * Shared fields such as currentEnemyTile, shootDirection, readyToShoot, canMove and lifeCount
 * carry state between these coroutines, so the order in which they are set matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    //Classes
	private Level level;

    //Transforms
    private Transform mesh;
	/// <summary>
	/// Parent of the muzzle-flash objects; Bang cycles through its children.
	/// </summary>
	private Transform bang;
	/// <summary>
	/// The pooled bullet currently flying in MoveBullet; it is always the same object as bullet.
	/// </summary>
	private Transform activeBullet;

    //GameObjects
    private GameObject alertSign;
	/// <summary>
	/// The flash child shown last, hidden again before the next one is shown.
	/// </summary>
	private GameObject shownBang;
	private GameObject hat;

    //Animator
    private Animator anim;

    //Strings
    private string attackSound;
	private string hitSound;
	private string ricochetSound;

    //Booleans
    public bool police;
    /// <summary>
    /// When set, the enemy never walks; FakeUpdate only reads its current facing and fires on that
    /// line.
    /// </summary>
    public bool onlyAttack;

    //Integers
    [Header("Atributos de vida")]
    public int lifeCount = 1;

    //---------- movimentações -------------
    [Header("Atributos de movimentação")]
    public bool shouldMove = true;
    public bool shouldRotate = true;
    private bool canMove = true;
    /// <summary>
    /// Chance threshold for the pathing logic: smartDirection draws 0..9 and uses the smart choice
    /// when the draw is at or below this value. With 3 that is 4 draws in 10 (40%), with 7 it is
    /// 80%, and with 10 (set by ShowAlertSign) it is every time.
    /// </summary>
    private int sharpMoveOdds = 3;
    private int movementSpeed = 5;
    private int rotationSpeed = 10;

    //Floats
    public float recoveryInterval = 0.35f;
    /// <summary>
    /// Seconds between FakeUpdate calls, also used to delay each step in MoveTo. Start re-rolls it
    /// for ranges 1, 4 and 6.
    /// </summary>
    private float movementInterval = 1;

    //Vectors
    private Vector3 rotation = new Vector3(0, 180, 0);
    /// <summary>
    /// The names do not match screen sides: moveLeft is +x and moveRight is -x. Direction codes
    /// used everywhere map as 1 = moveRight (-x), 2 = moveLeft (+x), 3 = moveFront (-z), 4 =
    /// moveBack (+z).
    /// </summary>
    private Vector3 moveLeft = new Vector3(1, 0, 0);
    private Vector3 moveRight = new Vector3(-1, 0, 0);
    private Vector3 moveFront = new Vector3(0, 0, -1);
    private Vector3 moveBack = new Vector3(0, 0, 1);
    /// <summary>
    /// Facing angles paired with the same direction codes: 1 uses rotateRight, 2 rotateLeft, 3
    /// rotateFront, 4 rotateBack.
    /// </summary>
    private Vector3 rotateLeft = new Vector3(0,90,0);
    private Vector3 rotateRight = new Vector3(0,270,0);
    private Vector3 rotateFront = new Vector3(0,180,0);
    private Vector3 rotateBack = new Vector3(0,0,0);
    //-------------------------------------
    
    //------------- Armas -----------------
    [Header("Atributos de arma")]
    private bool canAttack = true;
    public int weaponRange = 4;
    public float fireRate = 0.5f;
    public int bulletPower = 1;
    private bool hasBullet = true;
    private bool hasHat = true;
    private bool sharpMoves = true;
    private bool alertRing = true;

    /// <summary>
    /// Sideways offset of the bullet from the tile centre. MoveBullet sets its sign per direction,
    /// so only the axis across the shot is used.
    /// </summary>
    private Vector3 bulletVariation = new Vector3(0.3f, 0, 0.3f);
    private float bulletSpeed = 20f;
    //-------------------------------------
    
    //---------- Misc. --------------------
    [Header("Atributos de loot")]
    public int lootType;
    /// <summary>
    /// Logical tile the enemy occupies. MoveTo updates it before the walk animation finishes, so it
    /// can differ from transform.position during a step.
    /// </summary>
    public Vector3 currentEnemyTile;
    private Vector3 lastEnemyTile;
    /// <summary>
    /// Set only by the smart-direction helpers' flip check in checkAndConfirmDirection; its sole
    /// use is the one-step readyToShoot test.
    /// </summary>
    private Vector3 nextMoveDirection;
    private Vector3 nextRotation;
    /// <summary>
    /// Direction code (1 to 4) that Attack and MoveBullet use to place the damage box and the
    /// bullet. Rotate sets it, and FakeUpdate sets it for onlyAttack enemies.
    /// </summary>
    private int shootDirection;

	private Transform bullet;
    private Player player;
    public int timesOnSameTile;
    public bool readyToShoot;
    private Vector3 positionToMove;

    private float differenceX;
    private float differenceZ;
    /// <summary>
    /// Counts steps in MoveTo that left the tile unchanged. Any non-zero value makes NextMove pause
    /// smart moves. It also makes smartDirection try the other axis once and then reset the count.
    /// </summary>
    private int missedMoves;
    private int sharpChance;
    private Vector3 nextStep;
    /// <summary>
    /// Read and cleared in NextMove together with missedMoves.
    /// </summary>
    public int missedShots;

    private int bulletNumber;
	private Vector3 finalBulletPosition;
	private Vector3 damageArea;
	private int hits;

	/// <summary>
	/// Index of the last flash child shown; Bang advances it before showing, so the first shot
	/// shows child 1 when there are at least two.
	/// </summary>
	private int nextBang;
	//-------------------------------------

	void Start()
	{
        // Police enemies are not counted, so killing them never drives enemyCount to zero and
        // never opens the gates.
        if (!police)
        {
            Level.manager.enemyCount++;
        }

        player = Player.controller;
        
        // Start assumes the child order mesh, bang, alert sign, and a fixed nesting under the mesh
        // for the hat and the Animator.
        mesh = transform.GetChild(0);
        bang = transform.GetChild(1);
        alertSign = transform.GetChild(2).gameObject;
        hat = mesh.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
        anim = mesh.GetChild(0).GetComponent<Animator>();
        level = Level.manager;
        
        // Only ranges 1, 4 and 6 are configured here. Any other value keeps the defaults: bullet
        // on, odds 3, interval 1 and no sounds.
        switch (weaponRange)
        {
            case 1:
                hasBullet = false;
                sharpMoveOdds = 7;
                movementInterval = Random.Range(0.6f, 0.7f);

                attackSound = "knifeSwing";
                hitSound = "stab";
                ricochetSound = "ricochetBladeMelee";
                break;
            case 4:
            case 6:
                sharpMoveOdds = 4;
                movementInterval = Random.Range(0.65f, 0.8f);

                // The integer Random.Range excludes its upper bound, so this yields 0, 1 or 2, one
                // per pistol sound.
                int randomSound = Random.Range(0, 3);
                if(randomSound == 0) { attackSound = "pistol03"; }
                else if(randomSound == 1) { attackSound = "pistol04"; }
                else { attackSound = "pistol05"; }

                hitSound = null;
                ricochetSound = "ricochet";
                break;
        }

        // The placed rotation is moved onto the mesh and the root is reset. That way the flash and
        // alert sign children stay unrotated while only the model turns.
        mesh.localEulerAngles = transform.eulerAngles;
        transform.eulerAngles = Vector3.zero;

        if (level.isDark)
        {
            alertSign.GetComponent<TextMesh>().color = level.alertColors[0];
        }
        else
        {
            alertSign.GetComponent<TextMesh>().color = level.alertColors[1];
        }
        // lastEnemyTile starts equal to currentEnemyTile so the first comparison in MoveTo has a
        // defined baseline.
        currentEnemyTile = transform.position;
        lastEnemyTile = currentEnemyTile;
        bang.rotation = Quaternion.Euler(Vector3.zero);
		if (hasBullet) {
			// One pooled bullet per ranged enemy, parented to it and reused for every shot.
			bullet = ObjectPool.manager.instantiate (ObjectPool.manager.bullet, transform.position, rotation);
			bullet.parent = transform;
		}

        if(Level.manager.levelCount >= 10 && lifeCount == 1)
        {
            // From level 10, single-life enemies get 1 or 2 lives, since the upper bound 3 is
            // excluded.
            lifeCount = Random.Range(1, 3);
        }

        if (onlyAttack)
        {
            fireRate = Random.Range(0.75f, 1.25f);
        }

        // All decisions run on this timer instead of Update, first after one interval and then
        // every interval.
        InvokeRepeating ("FakeUpdate", movementInterval, movementInterval);
    }

	void FakeUpdate()
	{
        if (!onlyAttack)
        {
            // Passing the alignment code means an aligned enemy skips the random or smart choice
            // and heads straight along the player's line. Zero sends NextMove into
            // checkAndConfirmDirection.
            NextMove(targetAlignment());
        }
        else
        {
            // The angles are compared exactly. A facing that matches none of the four keeps the
            // previous shootDirection.
            if(mesh.eulerAngles == rotateRight)
            {
                shootDirection = 1;
            }else if (mesh.eulerAngles == rotateLeft)
            {
                shootDirection = 2;
            }else if (mesh.eulerAngles == rotateBack)
            {
                shootDirection = 4;
            }else if (mesh.eulerAngles == rotateFront)
            {
                shootDirection = 3;
            }

            StartCoroutine(Attack(fireRate));
        }
	}

    /// <summary>
    /// Returns a direction code 1 to 4. It also fills differenceX and differenceZ, which
    /// longestDirection and shortestDirection read, so it must run before them.
    /// </summary>
    int smartDirection(bool revertOrder = false)
    {
        //verdade se deve a lógica ser aplicada ou não
        if (sharpMoves)
        {
            sharpChance = Random.Range(0, 10);
        }
        else
        {
            sharpChance = 100;
        }

        //Muda a ordem que o inimigo decide se move
        //chance que o inimigo se comporte como esperado caso contrário ele move aleatoriamente
        if (sharpChance <= sharpMoveOdds)
        {
            //pega apenas o valor absoluto das posições
            float enemyAbsoluteX = Mathf.Abs(currentEnemyTile.x);
            // The distances compare coordinate magnitudes. For example, enemy x 5 and player x 2
            // give differenceX 3.
            float playerAbsoluteX = Mathf.Abs(player.currentPlayerTile.x);
            float enemyAbsoluteZ = Mathf.Abs(currentEnemyTile.z);
            float playerAbsoluteZ = Mathf.Abs(player.currentPlayerTile.z);

            //calcula as distâncias entre eles
            differenceX = Mathf.Abs(playerAbsoluteX - enemyAbsoluteX);
            differenceZ = Mathf.Abs(playerAbsoluteZ - enemyAbsoluteZ);

            //caso o inimigo tenha falhado alguma tentativa realiza todos as jogadas de forma inversa
            if (missedMoves > 0)
            {
                // A failed step switches to the other axis for this one decision only, since the
                // counter is cleared here.
                revertOrder = true;
                missedMoves = 0;
            }

            /*
                move no eixo que possui a maior diferença de espaço em outros casos ele tentará
                se manter alinhado com o jogador
             */
            if (!revertOrder)
            {
                return longestDirection();
            }
            else
            {
                return shortestDirection();
            }
        }
        else
        {
            // Integer range 1..4, one of the four direction codes.
            return Random.Range(1, 5);
        }
    }

    /// <summary>
    /// Prefers the axis with the larger gap and steps toward the player on it. When that axis is
    /// already level, it falls back to the other axis. Equal gaps, including both zero, give a
    /// random direction.
    /// </summary>
    int longestDirection()
    {
        if (differenceX < differenceZ)
        {
            if (currentEnemyTile.z > player.currentPlayerTile.z)
            {
                return checkAndConfirmDirection(3);
            }
            else if (currentEnemyTile.z < player.currentPlayerTile.z)
            {
                return checkAndConfirmDirection(4);
            }
            else if (currentEnemyTile.x > player.currentPlayerTile.x)
            {
                return checkAndConfirmDirection(1);
            }
            else
            {
                return checkAndConfirmDirection(2);
            }
        }

        if (differenceX > differenceZ)
        {

            if (currentEnemyTile.x > player.currentPlayerTile.x)
            {
                return checkAndConfirmDirection(1);
            }
            else if (currentEnemyTile.x < player.currentPlayerTile.x)
            {
                return checkAndConfirmDirection(2);
            }
            else if (currentEnemyTile.z > player.currentPlayerTile.z)
            {
                return checkAndConfirmDirection(3);
            }
            else
            {
                return checkAndConfirmDirection(4);
            }
        }

        // Reached only when differenceX equals differenceZ.
        return Random.Range(1, 5);
    }

    /// <summary>
    /// Mirror of longestDirection: it moves along the axis with the smaller gap to line up with the
    /// player. Equal gaps also give a random direction.
    /// </summary>
    int shortestDirection()
    {
        if (differenceX > differenceZ)
        {
            if (currentEnemyTile.z > player.currentPlayerTile.z)
            {
                return checkAndConfirmDirection(3);
            }
            else if (currentEnemyTile.z < player.currentPlayerTile.z)
            {
                return checkAndConfirmDirection(4);
            }
            else if (currentEnemyTile.x > player.currentPlayerTile.x)
            {
                return checkAndConfirmDirection(1);
            }
            else
            {
                return checkAndConfirmDirection(2);
            }
        }

        if (differenceX < differenceZ)
        {

            if (currentEnemyTile.x > player.currentPlayerTile.x)
            {
                return checkAndConfirmDirection(1);
            }
            else if (currentEnemyTile.x < player.currentPlayerTile.x)
            {
                return checkAndConfirmDirection(2);
            }
            else if (currentEnemyTile.z > player.currentPlayerTile.z)
            {
                return checkAndConfirmDirection(3);
            }
            else
            {
                return checkAndConfirmDirection(4);
            }
        }

        return Random.Range(1, 5);
    }

    //valida as posições gerando setando a variável positionToMove
    int checkAndConfirmDirection(int direction = 0)
    {
        // Zero means no direction was chosen yet. smartDirection then calls back here with a
        // non-zero code, so the recursion stops after one level.
        int _direction = direction;
        if(direction == 0)
        {
            _direction = smartDirection();
        }

        if (_direction == 1)
        {
            // The vector is flipped to point toward the player, but the returned code is not. Only
            // the readyToShoot test below uses positionToMove; the step itself comes from
            // newPosition.
            positionToMove = moveRight;
            if (currentEnemyTile.x < player.currentPlayerTile.x)
            {
                positionToMove = moveLeft;
            }
        }
        if (_direction == 2)
        {
            positionToMove = moveLeft;
            if (currentEnemyTile.x > player.currentPlayerTile.x)
            {
                positionToMove = moveRight;
            }
        }
        if (_direction == 3)
        {
            positionToMove = moveFront;
            if (currentEnemyTile.z < player.currentPlayerTile.z)
            {
                positionToMove = moveBack;
            }
        }
        if (_direction == 4)
        {
            positionToMove = moveBack;
            if (currentEnemyTile.z > player.currentPlayerTile.z)
            {
                positionToMove = moveFront;
            }
        }

        // If one step would land on the player's tile, the enemy attacks instead of moving.
        // NextMove can overwrite this flag with its range check.
        if (player.currentPlayerTile == currentEnemyTile + positionToMove) { readyToShoot = true; }
        return _direction;
    }

    //converte a direção recebida para uma nova rotação
    Vector3 newRotation(int direction)
    {
        if (direction == 1) { return rotateRight; }
        else if (direction == 2) { return rotateLeft; }
        else if (direction == 3) { return rotateFront; }
        else if (direction == 4) { return rotateBack; }
        else { return Vector3.zero; }
    }

    //converte a direção recebida para uma nova posição
    Vector3 newPosition(int direction)
    {
        if (direction == 1) { nextStep = moveRight; }
        else if (direction == 2) { nextStep = moveLeft; }
        else if (direction == 3) { nextStep = moveFront; }
        else if (direction == 4) { nextStep = moveBack; }
        else { nextStep = Vector3.zero; }
        // A code outside 1..4 yields the current tile, which MoveTo then counts as a missed move.
        return currentEnemyTile + nextStep;
    }
    
    void NextMove(int direction = 0)
    {
        //se não houver uma direção especificada, entra na máquina de estados para decidir uma direção
        //decide se o inimigo tem que estar alinhado com o player para poder realizar o ataque
        //chama as subrotinas de rotação e movimento conforme a decisão
        //caso o inimigo tenha falhado muitas vezes em sua tentativa para de verificar corners

        if (Game.manager.hasStarted && !Game.manager.isPaused && lifeCount >0 && shouldMove)
        {
            // Cleared first so the flag reflects only this tick's decision.
            readyToShoot = false;

            if (direction == 0)
            {
                direction = checkAndConfirmDirection();
            }

            // After any failed step or counted missed shot, range-based attacking is skipped this
            // tick. Pathing goes random for 2 seconds, and only missedShots is cleared here.
            if (missedMoves < 1 && missedShots < 1) { 
                
                if (direction == 1 || direction == 2)
                {
                    // A horizontal direction code needs a horizontal range hit (1), and a vertical
                    // code needs a vertical one (2). For example, with the player 3 tiles away on
                    // the same row and weaponRange 4, direction 1 gives readyToShoot.
                    if (isTargetOnRange() == 1) { readyToShoot = true; }
                    else { readyToShoot = false; }
                }
                else if (direction == 3 || direction == 4)
                {
                    if (isTargetOnRange() == 2) { readyToShoot = true; }
                    else { readyToShoot = false; }
                }

                StartCoroutine(Rotate(newRotation(direction), direction));
            }
            else
            {
                sharpMoves = false;
                Invoke("EnableSharpMoves", 2);
                missedShots = 0;
            }

            if (readyToShoot)
            {
                StartCoroutine(Rotate(newRotation(direction),direction));
                StartCoroutine(Attack(fireRate));
            }
            else
            {
                // Direction is non-zero here, so this returns the same code and only refreshes
                // positionToMove.
                int newDirection = checkAndConfirmDirection(direction);
                StartCoroutine(Rotate(newRotation(newDirection), newDirection));
                StartCoroutine(MoveTo(newPosition(newDirection)));
            }

            // The sign is shown on the first tick the enemy shares a row or column with the
            // player, whether or not it is in range.
            if (targetAlignment() != 0)
            {
                ShowAlertSign();
            }
        }
    }

    /// <summary>
    /// Editor-only marker: a red sphere above enemies whose last decision was to shoot.
    /// </summary>
    void OnDrawGizmos()
    {
        if (readyToShoot)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + new Vector3(0, 0.25f, 0), 0.25f);
        }
    }

    void EnableSharpMoves()
    {
        sharpMoves = true;
    }

    IEnumerator MoveTo(Vector3 newPosition)
    {
        // A short pause of a quarter interval before stepping, so rotation can start first.
        yield return new WaitForSeconds(movementInterval / 4);

        if (!Game.manager.isPaused)
        {
            lastEnemyTile = currentEnemyTile;
            // The move is skipped while canMove is false (during an attack) or when the level
            // reports the tile as taken. The tile then stays the same and counts as a miss below.
            if (lifeCount > 0 && canMove && level.isTileFree(newPosition, true))
            {
                // The old tile is returned to the free list and the new one removed before
                // walking. That reserves the target tile so other movers see it as taken.
                Level.manager.freeTiles.Add(currentEnemyTile);
                currentEnemyTile = newPosition;
                Level.manager.freeTiles.Remove(currentEnemyTile);
                anim.SetTrigger("walk");
                // At movementSpeed 5 a one-tile step takes about 0.2 seconds of frames.
                while (transform.position != newPosition)
                {
                    yield return 0;
                    transform.position = Vector3.MoveTowards(transform.position, newPosition, movementSpeed * Time.deltaTime);
                }

                //se o inimigo morre e termina seu movimento para suas animações de queda
                if (lifeCount <= 0)
                {
                    anim.SetTrigger("fall");
                }

                //Verifica se está em uma armadilha
                if (Level.manager.trapList.Count > 0)
                {
                    for (int i = 0; i < level.trapList.Count; i++)
                    {
                        Transform trap = level.trapList[i];
                        // Traps trigger only on an exact position match with the new tile.
                        if (trap.position == currentEnemyTile)
                        {
                            StartCoroutine(GetTrapped(trap));
                        }
                    }
                }
            }

            // Compared to the tile recorded before the attempt, so a blocked, paused or attacking
            // enemy counts as having missed a move.
            if (currentEnemyTile == lastEnemyTile)
            {
                missedMoves++;

                // Ranged enemies that could not move get a 1 in 5 chance to fire along their
                // current facing anyway.
                int randomAttackChance = Random.Range(0, 5);
                if (randomAttackChance == 0 && weaponRange > 1)
                {
                    StartCoroutine(Attack(fireRate));
                }
            }
        }
    }

    IEnumerator Rotate(Vector3 newRotation, int shootDir = 0, bool move = false)
    {
        if (!Game.manager.isPaused && lifeCount > 0 && canMove && shouldRotate)
        {
            rotation = newRotation;
            // shootDirection is set even if the turn is interrupted, so Attack uses the last
            // requested direction.
            shootDirection = shootDir;

            while (mesh.transform.rotation != Quaternion.Euler(rotation))
            {
                yield return 0;
                // 10 × 500 = 5000 degrees per second, so even a 180-degree turn completes in a
                // frame or two.
                mesh.transform.rotation = Quaternion.RotateTowards(mesh.transform.rotation, Quaternion.Euler(rotation), rotationSpeed * 500 * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Returns the code of the direction toward the player when they share a column (3 or 4) or a
    /// row (1 or 2), otherwise 0. Sharing the same tile counts as the column case.
    /// </summary>
    int targetAlignment()
    {
        if(currentEnemyTile.x == player.currentPlayerTile.x)
        {
            if (currentEnemyTile.z > player.currentPlayerTile.z) { return 3; }
            return 4;
        }
        if(currentEnemyTile.z == player.currentPlayerTile.z)
        {
            if(currentEnemyTile.x > player.currentPlayerTile.x) { return 1; }
            return 2;
        }
        return 0; //outside alignment
    }

    /// <summary>
    /// Returns 1 when the player is on the same row within weaponRange tiles and 2 when on the same
    /// column within range, otherwise 0. For example, enemy z 5 and player z 1 on the same column
    /// with range 4 gives a difference of 4 and returns 2.
    /// </summary>
    int isTargetOnRange()
    {
        Vector3 positionDifference = Vector3.zero;
        positionDifference.x = Mathf.Abs(currentEnemyTile.x - player.currentPlayerTile.x);
        positionDifference.z = Mathf.Abs(currentEnemyTile.z - player.currentPlayerTile.z);

        if (targetAlignment() == 1 || targetAlignment() == 2)
        {
            if (positionDifference.x <= weaponRange) { return 1; }
            else { return 0; }
        }
        else if (targetAlignment() == 3 || targetAlignment() == 4)
        {
            if (positionDifference.z <= weaponRange) { return 2; }
            else { return 0; }
        }

        return 0;
    }

    IEnumerator GetTrapped(Transform trap)
    {
        // Trap kinds are told apart by the trap object's layer.
        if (lifeCount > 0)
        {
            switch (trap.gameObject.layer)
            {
                case 17: //armadilha urso
                    // Three damage kills any enemy with at most three lives, and the trap is
                    // closed and disabled so it fires once.
                    TakeDamage(3);
                    trap.GetComponent<Trap>().Close();
                    trap.GetComponent<Trap>().DisableTrap();
                    Debug.Log("<color=brown>Enemy killed by bear trap!</color>", trap);
                    break;
                case 12: //armadilha boi
                    Audio.manager.Play("horseSnort");
                    // The horse and snake traps wait before striking. The position check
                    // afterwards lets an enemy that stepped off in the meantime escape.
                    yield return new WaitForSeconds(0.5f);
                    Transform horse = trap.parent;
                    horse.GetChild(0).GetComponent<Animator>().SetTrigger("kick");
                    if (trap.position == currentEnemyTile && lifeCount > 0)
                    {
                        TakeDamage(2);
                        Audio.manager.Play("kick");
                        Debug.Log("<color=brown>Enemy got kicked by a horse!</color>", trap);
                    }
                    break;
                case 22: //armadilha cobra
                    Audio.manager.Play("snakeRattle");
                    yield return new WaitForSeconds(0.75f);
                    if (trap.position == currentEnemyTile && lifeCount > 0)
                    {
                        Transform snake = trap.parent;
                        snake.GetChild(0).GetChild(0).GetComponent<Animator>().SetTrigger("attack");
                        TakeDamage(1);
                        Debug.Log("<color=red>Bitten by a snake!</color>", trap);
                    }
                    break;
            }
        }
        
    }

    /// <summary>
    /// Runs once per enemy. Raising sharpMoveOdds to 10 makes every later smartDirection draw
    /// (0..9) use the smart choice.
    /// </summary>
    void ShowAlertSign()
    {
        if (alertRing)
        {
            alertSign.SetActive(true);
            sharpMoveOdds = 10;
            Audio.manager.Play ("alert");
            alertRing = false;
        }
    }

    //-----------------Atirar-----------------
    void AimTo()
    {
        if (currentEnemyTile.x < player.currentPlayerTile.x)
        {
            StartCoroutine(Rotate(new Vector3(0, 90, 0), 1));
        }
        else if (currentEnemyTile.x > player.currentPlayerTile.x)
        {
            StartCoroutine(Rotate(new Vector3(0, -90, 0), 2));
        }
        else if (currentEnemyTile.z > player.currentPlayerTile.z)
        {
            StartCoroutine(Rotate(new Vector3(0, -180, 0), 4));
        }
        else
        {
            StartCoroutine(Rotate(new Vector3(0, 0, 0), 3));
        }

        // Fires only while the player still has lives; Attack checks this again after its delay.
        if (player.lifeCount > 0)
        {
            StartCoroutine(Attack(fireRate));
        }
    }

    IEnumerator MoveBullet(int bulletNumber = 0)
    {
        // The bullet starts at the tile centre and travels weaponRange tiles along shootDirection.
        // It is offset 0.3 sideways so it runs beside the centre line.
        activeBullet = bullet;
        activeBullet.gameObject.SetActive(true);
        activeBullet.position = currentEnemyTile;
        
	    if(shootDirection == 3)
	    {
		    bulletVariation.x = 0.3f;
		    finalBulletPosition = currentEnemyTile + moveFront * weaponRange + new Vector3(bulletVariation.x, 0, 0);
		    activeBullet.rotation = Quaternion.Euler(rotateFront);
	    }
	    if(shootDirection == 4)
	    {
		    bulletVariation.x = -0.3f;
		    finalBulletPosition = currentEnemyTile + moveBack * weaponRange + new Vector3(bulletVariation.x, 0, 0);
		    activeBullet.rotation = Quaternion.Euler(rotateBack);
	    }
	    if(shootDirection == 1)
	    {
		    bulletVariation.z = 0.3f;
		    finalBulletPosition = currentEnemyTile + moveRight * weaponRange + new Vector3(0, 0, bulletVariation.z);
		    activeBullet.rotation = Quaternion.Euler(rotateRight);
	    }
	    if(shootDirection == 2)
	    {
		    bulletVariation.z = -0.3f;
		    finalBulletPosition = currentEnemyTile + moveLeft * weaponRange + new Vector3(0, 0, bulletVariation.z);
		    activeBullet.rotation = Quaternion.Euler(rotateLeft);
	    }
	    // At bulletSpeed 20 the bullet covers one tile every 0.05 seconds, matching the per-tile
	    // wait in Attack's damage sweep.
	    while (activeBullet.position != finalBulletPosition)
	    {
		    yield return 0;
		    activeBullet.position = Vector3.MoveTowards (activeBullet.position, finalBulletPosition, bulletSpeed * Time.deltaTime);
	    }
	
	    // Hidden and parked at the world origin until the next shot reuses it.
	    activeBullet.gameObject.SetActive(false);
        activeBullet.position = Vector3.zero;

    }

    IEnumerator Attack(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        // The delay comes first, so death, the player's death or the post-hit recovery window can
        // still cancel the shot.
        if (lifeCount > 0 && Player.controller.lifeCount > 0 && canAttack)
        {
            GameEvents.manager.StartShooting();

            // Blocks MoveTo and Rotate while attacking; restored at the end whether or not the
            // shot happened.
            canMove = false;
            anim.SetTrigger("attack");
            Audio.manager.Play(attackSound);

			switch (weaponRange) {
			case 1:
				Audio.manager.Play ("knife");
				break;
			case 4:
				Audio.manager.Play ("enemyPistol");
				break;
			case 6:
				Audio.manager.Play ("enemyPistol");
				break;
			}

			if (hasBullet) {
				StartCoroutine(MoveBullet(0));
			}

			StartCoroutine (Bang());

			//pega cada elemento alvo na lista de objetos na cena para comparar com a área de dano
			List<Transform> targetList = Level.manager.targetList;

			//a posição da bala é o quanto ela está distante do inimigo
			for (int bulletPosition = 1; bulletPosition <= weaponRange; bulletPosition++) {

				// One tile per 0.05 seconds, so damage advances in step with the visible bullet.
				yield return new WaitForSeconds (0.05f);

				for (int targetNumber = 0; targetNumber < targetList.Count; targetNumber++) {
					Transform target = targetList [targetNumber];

					//criar área de dano
					if (shootDirection == 4) {
						// Codes match the step vectors: 4 is +z, 3 is −z, 1 is −x, 2 is +x. For
						// example, enemy (2,0,5) shooting code 1 with range 4 checks x = 1, 0, −1
						// and −2 in turn.
						damageArea = new Vector3 (currentEnemyTile.x, 0, currentEnemyTile.z + bulletPosition);
					} else if (shootDirection == 3) {
						damageArea = new Vector3 (currentEnemyTile.x, 0, currentEnemyTile.z - bulletPosition);
					} else if (shootDirection == 1) {
						damageArea = new Vector3 (currentEnemyTile.x - bulletPosition, 0, currentEnemyTile.z);
					} else if (shootDirection == 2) {
						damageArea = new Vector3 (currentEnemyTile.x + bulletPosition, 0, currentEnemyTile.z);
					}

					// A one-tile box centred on the checked tile; height is ignored.
					Vector3 damageAreaMax = damageArea + new Vector3(0.5f, 0, 0.5f);
					Vector3 damageAreaMin = damageArea - new Vector3(0.5f, 0, 0.5f);

					//compara a área de dano com os objetos na cena
					if (target.position.x <= damageAreaMax.x) {
						if (target.position.x >= damageAreaMin.x) {
							if (target.position.z <= damageAreaMax.z) {
								if (target.position.z >= damageAreaMin.z) {
									if (hasBullet) {
										bullet.gameObject.SetActive(false);
									}
									// Every target inside the box on this tile is hit, not just
									// the first one.
									Player.controller.Hit (target, transform, bulletPower, hitSound, ricochetSound, weaponRange);
									hits++;
								}
							}
						}
					}
				}

				// The sweep stops at the first tile that hit anything, so a shot cannot pass
				// through to targets behind.
				if (hits > 0) {
					hits = 0;
					break;
				}
					
			}
        }
        // Half a second of recovery before the enemy may move again.
        yield return new WaitForSeconds(0.5f);
		canMove = true;
    }
    //----------------------------------------

    //--------------------- Funções de morrer--------------------
    public void TakeDamage(int damageAmount)
    {
        //instancia as gotas de sangue dependendo da posição atingida
        Level.manager.DropBlood(currentEnemyTile, 0);

        //-----Sistema de lentidão-----
        canAttack = false;
        // Getting hit blocks attacks for recoveryInterval seconds (0.35 by default).
        Invoke("EnableAttack", recoveryInterval);
        //-----------------------------

        //subtrai do contador de vidas do inimigo
        if (lifeCount > 0)
        {
            // Damage can push the count below zero, for example 1 life minus 3 from a bear trap
            // gives −2.
            lifeCount -= damageAmount;
        }

        //executa as ações caso ele esteja morto
        if (lifeCount <= 0)
        {
            Audio.manager.Play("death");
            Die();
        }
        //caso não esteja apenas toca o som de dano
        else
        {
            Audio.manager.Play("manHit");
        }

        // Any hit, fatal or not, knocks the hat off.
        if (hasHat)
        {
            hat.SetActive(false);
        }
        
    }

    void EnableAttack()
    {
        canAttack = true;
    }

    IEnumerator DelayMovement(float seconds = 0.5f)
    {
        canMove = false;
        yield return new WaitForSeconds(seconds);
        canMove = true;
    }

    void Die()
    {
        // Clamped to zero so every lifeCount > 0 check elsewhere treats the enemy as dead.
        lifeCount = 0;
        anim.SetTrigger("fall");
        // Removing it from the target list stops further shots from hitting it, and freeing its
        // tile lets others walk there.
        ObjectPool.manager.availableObjects.Remove(transform);
        level.targetList.Remove(transform);
        level.freeTiles.Add(currentEnemyTile);
        if (!police) level.enemyCount--;

        level.DropLoot(currentEnemyTile, lootType, 3);
        level.DropBlood(currentEnemyTile, 1);

        Stats.manager.killedBandits++;

        // The gates open when the last counted enemy dies.
        if (level.enemyCount <= 0)
        {
            StartCoroutine (level.OpenGates ());
        }

        if (Game.manager.isOnSecondChance)
        {
            Stats.manager.killedBanditsOnSecondChance++;

            // The achievement check uses equality, so it fires on exactly the third kill during a
            // second chance.
            if(Stats.manager.killedBanditsOnSecondChance == 3)
            {
                Achievements.Unlock("ACHIEVEMENT_ID_PLACEHOLDER", 100);
            }
        }
    }

	IEnumerator Bang () {

		if (shownBang != null) {
			shownBang.SetActive (false);
		}
		// Cycles through the flash children. With three children the order is 1, 2, 0, 1, …, and
		// each is shown for 0.25 seconds.
		if (nextBang < bang.childCount - 1) {
			nextBang++;
		} else {
			nextBang = 0;
		}
		shownBang = bang.GetChild (nextBang).gameObject;
		shownBang.SetActive (true);

		yield return new WaitForSeconds (0.25f);
		shownBang.SetActive (false);
	}
}
