using System;
using System.Security.Principal;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Turns SIDs into account names, caching every result, including failures, so each SID is
/// translated at most once per instance.
/// </summary>
public sealed class AccountNameResolver
{
    #region Private fields
    /// <summary> SID cache collection </summary>
    Hashtable sidNameHash;
    #endregion

    #region Public methods and constructors
    public AccountNameResolver()
    {
        this.sidNameHash = new Hashtable();
    }

    /// <summary>
    /// Resolves an account name from a given SID. If the SID cannot be resolved, 
    /// it is returned in SDDL format.
    /// </summary>
    /// <param name="sid">SID to be resolved</param>
    /// <returns>Account name</returns>
    public string ResolveAccountName(SecurityIdentifier sid)
    {
        string accountName = (string)sidNameHash[sid];

        if (accountName == null)
        {
            try
            {
                NTAccount val = (NTAccount)sid.Translate(typeof(NTAccount));
                accountName = val.ToString();
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Unresolvable SID '" + sid + "' : '" + e.Message);
                accountName = sid.ToString();
            }
            sidNameHash.Add(sid, accountName);
        }

        return accountName;
    }
    #endregion
}
