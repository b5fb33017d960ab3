using UnityEngine;

// O objeto ocupa seu tile e pode ser atingido
public class BusyTile : MonoBehaviour
{
    public void Start()
    {
        Level.manager.freeTiles.Remove(transform.position);

        if (!Level.manager.targetList.Contains(transform))
        {
            Level.manager.targetList.Add(transform);
        }
    }
}
