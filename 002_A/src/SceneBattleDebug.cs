/*
 * Empty class with only a parameterless constructor that does nothing.
 */
using UnityEngine;

public class SceneBattleDebug
{
    public SceneBattleDebug()
    {
    }
}
