using System;
using UnityEngine;

public class WWWPatchRequest : WWWRequest, IDisposable, IEquatable<WWWPatchRequest>
{
    /// <summary>
    /// Version number passed to the cache on every Send; it is fixed when the request is
    /// constructed.
    /// </summary>
    private int targetVersion;

    public WWWPatchRequest(string aURL, int targetVersion)
        : base()
    {
        URL = aURL;
        this.targetVersion = targetVersion;
    }

    ~WWWPatchRequest()
    {
        Dispose(false);
    }

    public override void Send()
    {
        WWW = WWW.LoadFromCacheOrDownload(URL, targetVersion);
    }

    public override bool Equals(object obj)
    {
        var item = obj as WWWPatchRequest;

        if (item != null)
        {
            return Equals(item);
        }

        return false;
    }

    public override int GetHashCode()
    {
        int hash = 0;

        hash = hash * 397 ^ WWW.GetHashCode();
        hash = hash * 397 ^ URL.GetHashCode();

        return hash;
    }

    public bool Equals(WWWPatchRequest other)
    {
        if (other == null)
        {
            return false;
        }


        return URL == other.URL;
    }

    public static bool operator ==(WWWPatchRequest lhs, WWWPatchRequest rhs)
    {
        // Check for same reference or both null
        if (System.Object.ReferenceEquals(lhs, rhs))
        {
            return true;
        }

        // Check if left hand side is null
        if (System.Object.ReferenceEquals(lhs, null))
        {
            return false;
        }

        // Check if right hand side is null
        if (System.Object.ReferenceEquals(rhs, null))
        {
            return false;
        }

        return lhs.Equals(rhs);
    }

    public static bool operator !=(WWWPatchRequest lhs, WWWPatchRequest rhs)
    {
        // Check for same reference or both null
        if (System.Object.ReferenceEquals(lhs, rhs))
        {
            return false;
        }

        // Check if left hand side is null
        if (System.Object.ReferenceEquals(lhs, null))
        {
            return true;
        }

        // Check if right hand side is null
        if (System.Object.ReferenceEquals(rhs, null))
        {
            return true;
        }

        return !lhs.Equals(rhs);
    }
}
