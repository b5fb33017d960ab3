/*
 * Spawns one object at this marker's position and rotation when the level starts. The first true
 * flag decides the kind, in this fixed order: enemy kinds, bankers, duellers, police, traps, loot,
 * animals, civilians, piano, box, cactus, tnt, gold chest. The matching number field indexes the
 * pool's array for that kind, and some marker flags are copied onto the spawned Enemy or Civilian.
 * randomChance can make the spawn optional, enemies are parented to the marker, and OnDrawGizmos
 * draws a colored box in the editor that shows what the marker holds.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    /// <summary>
    /// Set in Start when an enemy kind spawns; it decides the parenting and the BusyTile call, and
    /// it also colors the gizmo.
    /// </summary>
    private bool enemy;

    /// <summary>
    /// Start spawns only when Random.Range(0, randomChance) returns 0: values 0 and 1 always spawn,
    /// and 4 spawns about one time in four.
    /// </summary>
    [Tooltip("0 = not random, bigger the number = more random")]
    public int randomChance;

    /// <summary>
    /// immortal is copied to spawned civilians, and onlyAttack to spawned enemies.
    /// </summary>
    public bool immortal;
    public bool onlyAttack;

    [Header("Enemies")]

    public bool meeleeEnemy;
    [Range(0, 1)]
    [Tooltip("0 = white, 1 = black")]
    public int meeleeEnemyNumber;

    public bool singleWeaponEnemy;
    [Range(0, 3)]
    [Tooltip("0 = pistol, 1 = strong pistol 2 = pistol ruivo, 3 = pistol castanho")]
    public int singleWeaponEnemyNumber;

    public bool dualWeaponsEnemy;
    [Range(0, 0)]
    [Tooltip("0 = bearded")]
    public int dualWeaponsEnemyNumber;

    public bool shotgunEnemy;
    [Range(0, 0)]
    [Tooltip("0 = pistol, 1 = strong pistol, 2 = meelee")]
    public int shotgunEnemyNumber;

    [Header("Bankers")]

    public bool banker;
    [Range(0, 1)]
    [Tooltip("0 = banker01, 1 = banker02")]
    public int bankerNumber;

    [Header("Duellers")]
    
    public bool dueller;
    [Tooltip("0 = red neck, 1 = bandana knife, 2 = miner, 3 = chuck norris, 4 = walter, 5 = hector")]
    [Range(0, 5)]
    public int duellerNumber;

    [Header("Police")]
    
    public bool police;
    [Tooltip("0 = pistol, 1 = pistol, 2 = pistol")]
    [Range(0, 2)]
    public int policeNumber;

    [Header("Traps")]

    public bool trap;
    [Tooltip("0 = bear trap, 1 = snake, 2 = horse")]
    [Range(0, 2)]
    public int trapNumber;

    [Header("Loot")]

    public bool loot;
    [Tooltip("0 = saco, 1 = dinheiro")]
    [Range(0, 2)]
    public int lootNumber;

    [Header("Animals")]

    public bool animal;
    [Tooltip("0 = coyote, 1 = chicken, 2 = rat")]
    [Range(0, 2)]    
    public int animalNumber;

    [Header("Other")]

    public bool goldChest;
    public bool civilian;
    public bool piano;
    public bool box;
    public bool cactus;
    public bool tnt;

    /// <summary>
    /// Copied to bankers, police and, for shouldMove only, to civilians.
    /// </summary>
    public bool shouldMove = true;
    
    public bool shouldRotate = true;

    private ObjectPool objectPool;

    private Transform newObject;

    void Start()
    {
        int spawnChance = Random.Range(0, randomChance);

        if (spawnChance == 0)
        {
            objectPool = ObjectPool.manager;

            Vector3 spawnPosition = transform.position;
            Vector3 spawnRotation = transform.eulerAngles;

            // Because of the else-if chain, only the first true flag spawns, even when several are
            // ticked in the inspector.
            if (meeleeEnemy)
            {
                enemy = true;
                newObject = objectPool.request(objectPool.meeleeEnemies[meeleeEnemyNumber], spawnPosition, spawnRotation);
            }
            else if (singleWeaponEnemy)
            {
                enemy = true;
                newObject = objectPool.request(objectPool.singleWeaponEnemies[singleWeaponEnemyNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Enemy>().onlyAttack = onlyAttack;
            }
            else if (dualWeaponsEnemy)
            {
                enemy = true;
                newObject = objectPool.request(objectPool.dualWeaponsEnemies[dualWeaponsEnemyNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Enemy>().onlyAttack = onlyAttack;
            }
            else if (shotgunEnemy)
            {
                enemy = true;
                newObject = objectPool.request(objectPool.shotgunEnemies[shotgunEnemyNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Enemy>().onlyAttack = onlyAttack;
            }
            else if (banker)
            {
                // Bankers do not count as enemies, so they stay unparented and get the BusyTile
                // call below.
                newObject = objectPool.request(objectPool.bankers[bankerNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Civilian>().shouldMove = shouldMove;
                newObject.GetComponent<Civilian>().shouldRotate = shouldRotate;
            }
            else if (dueller)
            {
                dueller = true;
                enemy = true;

                newObject = objectPool.request(objectPool.duellers[duellerNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Enemy>().onlyAttack = onlyAttack;
            }
            else if (police)
            {
                enemy = true;
                newObject = objectPool.request(objectPool.police[policeNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Enemy>().shouldMove = shouldMove;
                newObject.GetComponent<Enemy>().shouldRotate = shouldRotate;
                newObject.GetComponent<Enemy>().onlyAttack = onlyAttack;
            }
            else if (trap)
            {
                newObject = objectPool.request(objectPool.traps[trapNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Trap>().Idle();
                Level.manager.trapList.Add(newObject);
            }
            else if (loot)
            {
                // The level drops the loot itself, so newObject is not set here; the loot check
                // below keeps the BusyTile call away from it.
                Level.manager.DropLoot(transform.position);
            }
            else if (animal)
            {
                newObject = objectPool.request(objectPool.animals[animalNumber], spawnPosition, spawnRotation);
                newObject.GetComponent<Animal>().currentAnimalTile = spawnPosition;
            }
            else if (civilian)
            {
                Level scene = Level.manager;

                // Picks a civilian style that is not in lastCivilianStyles, so styles cycle
                // without repeats. Once every style has been used, the list is cleared and the
                // last style is added back, so the next civilian cannot repeat it: with 3 styles,
                // spawning 1 then 0 leaves [1, 0], the next must be 2, the list is full and
                // restarts as [2].
                int civilianStyle = Random.Range(0, objectPool.civilians.Length);

                while (scene.lastCivilianStyles.Contains(civilianStyle))
                {
                    civilianStyle = Random.Range(0, objectPool.civilians.Length);
                }

                scene.lastCivilianStyles.Add(civilianStyle);

                if (scene.lastCivilianStyles.Count >= objectPool.civilians.Length)
                    scene.lastCivilianStyles.Clear();

                if (scene.lastCivilianStyles.Count == 0)
                    scene.lastCivilianStyles.Add(civilianStyle);

                newObject = objectPool.request(objectPool.civilians[civilianStyle], spawnPosition, spawnRotation);

                newObject.GetComponent<Civilian>().currentCivilianTile = spawnPosition;

                newObject.GetComponent<Civilian>().shouldMove = shouldMove;
                newObject.GetComponent<Civilian>().immortal = immortal;
            }
            else if (piano)
            {
                newObject = objectPool.request(objectPool.piano, spawnPosition, spawnRotation);
                newObject.GetComponent<Piano>().Play();
            }
            else if (box)
            {
                newObject = objectPool.request(objectPool.box, spawnPosition, spawnRotation);
                // Only the first child is shown on each spawn, whatever state the requested
                // object's children were left in.
                newObject.GetChild(0).gameObject.SetActive(true);
                newObject.GetChild(1).gameObject.SetActive(false);
            }
            else if (cactus)
            {
                newObject = objectPool.request(objectPool.cactus, spawnPosition, spawnRotation);

                newObject.GetChild(0).gameObject.SetActive(true);
                newObject.GetChild(1).gameObject.SetActive(false);
                newObject.GetChild(2).gameObject.SetActive(false);
                newObject.GetChild(3).gameObject.SetActive(false);
            }
            else if (tnt)
            {
                newObject = objectPool.instantiate(objectPool.tnt, spawnPosition, spawnRotation);
            }
            else if (goldChest)
            {
                newObject = objectPool.instantiate(objectPool.goldChest, spawnPosition, spawnRotation);
            }

            // Unity calls a component's Start only once, so calling it here runs BusyTile's setup
            // again on every spawn of this object.
            if (!enemy && !loot)
            {
                if (newObject.GetComponent<BusyTile>() != null)
                {
                    newObject.GetComponent<BusyTile>().Start();
                }
            }

            // Enemies become children of the marker, so they move, deactivate and get destroyed
            // along with it.
            if (enemy)
            {
                newObject.parent = transform;
            }
        }
    }

    /// <summary>
    /// Editor-only preview. The box is raised by half its height so that it rests on the marker's
    /// position; with no flag set, it draws a 0.25 cube in the current gizmo color.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector3 gizmoSize = new Vector3(0.25f, 0.25f, 0.25f);

        // The enemy check comes first, so a marker with an enemy flag shows red even if other
        // flags are set.
        if (enemy || meeleeEnemy || singleWeaponEnemy || dualWeaponsEnemy || dueller || police)
        {
            gizmoSize = new Vector3(0.4f, 0.5f, 0.25f);
            Gizmos.color = new Color32(255, 0, 0, 255);
        }
        else if (trap)
        {
            gizmoSize = new Vector3(0.4f, 0.1f, 0.4f);
            Gizmos.color = Color.black;
        }
        else if (animal)
        {
            gizmoSize = new Vector3(0.3f, 0.3f, 0.3f);
            Gizmos.color = Color.white;
        }
        else if (civilian || banker)
        {
            gizmoSize = new Vector3(0.25f, 0.5f, 0.25f);
            Gizmos.color = Color.cyan;
        }
        else if (piano)
        {
            gizmoSize = new Vector3(0.25f, 0.4f, 1f);
            Gizmos.color = new Color32(65, 65, 65, 255);
        }
        else if (box)
        {
            gizmoSize = new Vector3(0.45f, 0.45f, 0.45f);
            Gizmos.color = new Color32(205, 110, 50, 255);
        }
        else if (cactus)
        {
            gizmoSize = new Vector3(0.2f, 0.6f, 0.2f);
            Gizmos.color = Color.green;
        }
        else if (tnt)
        {
            gizmoSize = new Vector3(0.4f, 0.5f, 0.4f);
            Gizmos.color = Color.black;
        }
        else if (goldChest)
        {
            gizmoSize = new Vector3(0.25f, 0.4f, 0.7f);
            Gizmos.color = Color.yellow;
        }

        Gizmos.DrawCube(transform.position + new Vector3(0f, gizmoSize.y / 2, 0f), gizmoSize);
    }
}
