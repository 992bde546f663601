/*
 * A BaseMessage carrying one hero index, set at construction.
 */
using UnityEngine;


internal class ConditionUpMessage : BaseMessage
{
    public ConditionUpMessage(int heroIdx)
    {
        this.HeroIndex = heroIdx;
    }

    public int HeroIndex { get; set; }
}
