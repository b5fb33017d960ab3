/*
 * Registers its tile with Level.manager at Start. Unblocked tiles join freeTiles, blocked and last
 * tiles are taken out of it, last tiles are listed in lastTile, and the first tile's position is
 * recorded. Disabling the tile removes it from freeTiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileStatus : MonoBehaviour
{
    [Header("Tile type")]

    public bool firstTile;
    public bool lastTile;
    public bool blockedTile;

    void Start()
    {
        if (!blockedTile)
        {
            Level.manager.freeTiles.Add(transform.position);
        }
        else
        {
            Level.manager.freeTiles.Remove(transform.position);
        }

        if (lastTile)
        {
            Level.manager.lastTile.Add(transform);
            Level.manager.freeTiles.Remove(transform.position);
        }

        if (firstTile)
        {
            Level.manager.firstTilePosition = transform.position;
        }
    }

    void OnDisable()
    {
        Level.manager.freeTiles.Remove(transform.position);
    }
}
