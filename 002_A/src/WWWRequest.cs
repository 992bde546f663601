/*
 * Base request that holds a URL and the WWW created by Send; subclasses override Send to choose
 * how the WWW is made. Stop disposes and drops the current WWW but keeps URL, so Resend or a later
 * Send can start over. Dispose also clears URL, so nothing can be sent afterwards. Equality
 * compares URL only.
 */
using System;
using UnityEngine;

public class WWWRequest : IDisposable, IEquatable<WWWRequest>
{
    public WWW WWW { get; protected set; }
    public string URL { get; protected set; }

    /// <summary>
    /// Returns an empty string when no WWW exists, for example before Send or after Stop.
    /// </summary>
    public string Error
    {
        get
        {
            if (WWW != null)
                return WWW.error;

            return string.Empty;
        }
    }

    public WWWRequest()
    {
        URL = string.Empty;
        WWW = null;
    }

    /// <summary>
    /// WWW keeps its default of null until Send.
    /// </summary>
    public WWWRequest(string aURL)
    {
        URL = aURL;
    }

    ~WWWRequest()
    {
        Dispose(false);
    }

    public virtual void Send()
    {
        WWW = new WWW(URL);
    }

    /// <summary>
    /// Disposes any running WWW before Send replaces it with a new one built from the same URL.
    /// </summary>
    public void Resend()
    {
        Stop();
        Send();
    }

    public void Stop()
    {
        if (WWW != null)
        {
            WWW.Dispose();
        }
        WWW = null;
    }

    public override bool Equals(object obj)
    {
        var item = obj as WWWRequest;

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

    public bool Equals(WWWRequest other)
    {
        if (other == null)
        {
            return false;
        }


        return URL == other.URL;
    }

    /// <summary>
    /// Disposes the WWW and clears both references. Suppressing the finalizer keeps Dispose(false)
    /// from running again later.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (WWW != null)
            {
                WWW.Dispose();
            }
        }
        // Cleared on both paths, so Error reads empty and Send has no URL afterwards.
        WWW = null;
        URL = null;
    }

    public static bool operator ==(WWWRequest lhs, WWWRequest rhs)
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

    public static bool operator !=(WWWRequest lhs, WWWRequest rhs)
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
