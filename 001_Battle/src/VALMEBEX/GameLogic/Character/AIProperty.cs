/*
 * Names AI tuning parameters: HP rates for evading and chasing, and threat distance.
 */
namespace VALMEBEX.GameLogic.Character
{
    public enum AIProperty
    {
        None,
        EvadeHPRate,
        ThreatDistance,
        ChaseHPRate,
    }
}
