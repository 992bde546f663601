/*
 * A value key made of stage id, completed quest id and wave count; equality compares all three,
 * matching the hash.
 */
using System;
using UnityEngine;


public struct PvEStageParam : IEquatable<PvEStageParam>
{
    #region IEquatable overriden
    public override bool Equals(object obj)
    {
        if (obj is PvEStageParam)
        {
            return Equals((PvEStageParam)obj);
        }

        return false;
    }

    public override int GetHashCode()
    {
        int hash = 0;
        // Multiplying by 397 and XOR-ing combine the fields. StageId 1 with the others 0 gives 1,
        // then 397, then 157609; overflow wraps.
        hash = hash * 397 ^ StageId.GetHashCode();
        hash = hash * 397 ^ CompleteQuestId.GetHashCode();
        hash = hash * 397 ^ WaveCount.GetHashCode();
        return hash;
    }

    public bool Equals(PvEStageParam other)
    {
        return
            this.StageId == other.StageId
            && this.CompleteQuestId == other.CompleteQuestId
            && this.WaveCount == other.WaveCount;
    }

    public static bool operator ==(PvEStageParam lhs, PvEStageParam rhs)
    {
        return lhs.Equals(rhs);
    }

    public static bool operator !=(PvEStageParam lhs, PvEStageParam rhs)
    {
        return !lhs.Equals(rhs);
    }
    #endregion

    public int StageId { get; set; }
    public int CompleteQuestId { get; set; }
    public int WaveCount { get; set; }
}
