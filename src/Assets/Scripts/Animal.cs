/*
 * An animal starts with one life, so any hit of 1 or more kills it. Dying removes it from the
 * object pool and the target list, frees its tile and drops blood there, then sets the fall
 * trigger on its first child's Animator.
 */
using UnityEngine;

public class Animal : MonoBehaviour
{
    public bool coyote;
    public Vector3 currentAnimalTile;

    private int lifeCount = 1;

    public void TakeDamage(int damageAmount)
    {
        if (lifeCount > 0)
        {
            lifeCount -= damageAmount;
        }
        if (lifeCount <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        ObjectPool.manager.availableObjects.Remove(transform);
        Level.manager.targetList.Remove(transform);
        Level.manager.freeTiles.Add(currentAnimalTile);
        Level.manager.DropBlood(currentAnimalTile, 1);

        transform.GetChild(0).GetComponent<Animator>().SetTrigger("fall");
    }
}
