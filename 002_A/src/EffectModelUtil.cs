/*
 * Declares an empty public class with no members or behaviour.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using VALMEBEX.GameLogic.Character;

public class EffectModelUtil
{
}
