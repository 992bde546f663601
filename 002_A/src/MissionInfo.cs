/*
 * Holds the mission data passed between the server sync and the mission store. MissionNode groups
 * completed and progressed MissionRaw entries with the current quest step, which SyncMissionNode
 * routes by mission id and hero index; MissionInfo is the mutable per-mission state kept in the
 * store's dictionaries. MissionInfo compares by value across all five fields, and its operators
 * and hash code use the same fields.
 */
using System;
using System.Collections.Generic;

public class MissionRaw {
	public int MissionId {get; set;}
	public int HeroIdx {get; set;}
	public int Count {get; set;}
	
	public MissionRaw() {
		
	}
}

/// <summary>
/// Complete and Progress may be null; the sync loops skip a null list.
/// </summary>
public class MissionNode {
	public List<MissionRaw> Complete {get; set;}
	public List<MissionRaw> Progress {get; set;}
	public int QuestStep {get; set;}
	
	public MissionNode() {
		
	}
}

public class MissionInfo : IEquatable<MissionInfo>
{
    /// <summary>
    /// A new instance starts with MissionId -1 and every counter and flag cleared.
    /// </summary>
    public MissionInfo()
    {
        MissionId = -1;
        Count = 0;
        IsCompleted = false;
        PrevCompleteCount = 0;
        IsReward = false;
    }

    /// <summary>
    /// A null source leaves the property defaults, so MissionId is 0 here rather than -1.
    /// </summary>
    public MissionInfo(MissionInfo info)
    {
        if (info != null)
        {
            MissionId = info.MissionId;
            Count = info.Count;
            IsCompleted = info.IsCompleted;
            PrevCompleteCount = info.PrevCompleteCount;
            IsReward = info.IsReward;
        }
    }
    public int MissionId
    {
        get;
        set;
    }

    public int Count
    {
        get;
        set;
    }

    public bool IsCompleted
    {
        get;
        set;
    }

    public int PrevCompleteCount
    {
        get;
        set;
    }

    public bool IsReward
    {
        get;
        set;
    }

    public override bool Equals(object obj)
    {
        MissionInfo other = obj as MissionInfo;
        if (other != null)
        {
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Each field is folded in order by multiplying by 397 and then XORing; because the hash
        // starts at 0, the first step yields MissionId's hash itself, and equal instances share a
        // hash.
        var hash = 0;
        hash = (hash * 397) ^ MissionId.GetHashCode();
        hash = (hash * 397) ^ Count.GetHashCode();
        hash = (hash * 397) ^ IsCompleted.GetHashCode();
        hash = (hash * 397) ^ PrevCompleteCount.GetHashCode();
        hash = (hash * 397) ^ IsReward.GetHashCode();

        return hash;
    }

    public bool Equals(MissionInfo other)
    {
        if (other == null)
        {
            return false;
        }

        return (MissionId == other.MissionId && Count == other.Count && IsCompleted == other.IsCompleted &&
                PrevCompleteCount == other.PrevCompleteCount && IsReward == other.IsReward);
    }

    public static bool operator ==(MissionInfo lhs, MissionInfo rhs)
    {
        // The same reference, including two nulls, is equal, and a single null side is unequal;
        // otherwise the field comparison decides.
        if (ReferenceEquals(lhs, rhs))
        {
            return true;
        }

        if (ReferenceEquals(lhs, null))
        {
            return false;
        }

        if (ReferenceEquals(rhs, null))
        {
            return false;
        }

        return lhs.Equals(rhs);
    }

    public static bool operator !=(MissionInfo lhs, MissionInfo rhs)
    {
        if (ReferenceEquals(lhs, rhs))
        {
            return false;
        }

        if (ReferenceEquals(lhs, null))
        {
            return true;
        }

        if (ReferenceEquals(rhs, null))
        {
            return true;
        }

        return !lhs.Equals(rhs);
    }
}
