/*
 * When SetNewTheme runs, all six flags set on this tile overwrite Level.manager's matching flags,
 * so a false value here clears a flag that an earlier tile had set.
 */
using UnityEngine;

// Saída do módulo: define o tema do próximo
public class LastTile : MonoBehaviour
{
    public bool newCharacterLevel;
    public bool newBank;
    public bool newCity;
    public bool newSaloon;
    public bool newMine;
    public bool newDesert;

    public void SetNewTheme()
    {
        Level level = Level.manager;

        level.newCharacterLevel = newCharacterLevel;
        level.newBank = newBank;
        level.newCity = newCity;
        level.newSaloon = newSaloon;
        level.newMine = newMine;
        level.newDesert = newDesert;
    }
}
