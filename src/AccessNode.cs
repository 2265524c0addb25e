/*
 * Defines the abstract tree node that a scan walks and the abstract access entry each node yields,
 * plus the shared step that keeps only the entries whose SID is among the searched SIDs.
 * Subclasses supply names, children, raw entries and a membership test. CollectAccessEntries
 * filters those raw entries, and the caller later adds, subtracts and reports the survivors
 * through the entry's rights methods.
 */
using System.Collections.Generic;
using System.Security.Principal;

public abstract class AccessNode
{
    public abstract string Name();
    public abstract AccessNode[] GetChildren(CancelToken cancel);
    public abstract bool IsContainer();
    public abstract List<AccessEntry> GetAccessEntries(CancelToken cancel, AccountNameResolver resolver);

    /// <summary>
    /// Returns a new list, empty when GetAccessEntries gives null or nothing matches; entries
    /// matching no SID are left out. The order of sids matters: with sids [account, groupA], an
    /// entry equal to account is marked and one equal to groupA is not, because marked turns false
    /// after the first comparison.
    /// </summary>
    public List<AccessEntry> CollectAccessEntries(SecurityIdentifier[] sids, AccountNameResolver resolver, CancelToken cancel)
    {
        List<AccessEntry> ret = new List<AccessEntry>();
        List<AccessEntry> items = GetAccessEntries(cancel, resolver);
        if (items != null)
            foreach (AccessEntry item in items)
            {
                cancel.ThrowIfCancelled();
                bool marked = true;
                foreach (SecurityIdentifier sid in sids)
                {
                    item.SetMarked(marked);
                    if (sid == item.Sid())
                    {
                        ret.Add(item);
                        break;
                    }
                    else if (IsMemberOf(item.Sid(), sid))
                    {
                        item.SetMarked(false);
                        string accountName = resolver.ResolveAccountName(item.Sid());
                        item.SetResolvedNames(new string[1] { accountName });
                        ret.Add(item);
                        break;
                    }
                    marked = false;
                }
            }
        return ret;
    }
    protected abstract bool IsMemberOf(SecurityIdentifier sidFromACE, SecurityIdentifier searchedSid);

    #region export
    public abstract class AccessEntry
    {
        /// <summary>
        /// Set in CollectAccessEntries: true only for a returned entry that equals the first
        /// searched SID.
        /// </summary>
        private bool markedVar;
        private string[] resolvedNamesVar;

        public abstract SecurityIdentifier Sid();
        public abstract string AccountName();
        public abstract bool IsAllow();
        public abstract bool IsInherited();
        public abstract string RightsDescription();

        public abstract void MergeFrom(AccessEntry other);
        public abstract void Combine(AccessEntry other);

        public abstract bool IsEmpty();

        public bool IsMarked()
        {
            return markedVar;
        }

        public void SetMarked(bool marked)
        {
            markedVar = marked;
        }

        public string[] GetResolvedNames()
        {
            return resolvedNamesVar;
        }

        public void SetResolvedNames(string[] names)
        {
            resolvedNamesVar = names;
        }
    }
    #endregion
}
