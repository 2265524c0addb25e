/*
 * Runs an effective-permission scan for one account over a list of resources. Scan first expands
 * the account name into an array of SIDs: the account first, then any directory groups, then ten
 * well-known groups. It then opens each resource's root node and walks the tree recursively with
 * Open. Each node's matching entries go through CombineBaseRights, which adds the root's rights
 * for the same SID and subtracts deny rights from allow rights, and what remains goes to the log
 * sink. The node counter, the root entries and the cancel token are instance state reset by every
 * Scan, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Principal;
using EPRT;

internal sealed class AccessScanner
{
    public AccessScanner()
    {
    }

    private int nodeCount;
    /// <summary>
    /// Holds the matching entries of the current resource's root, which every later node of that
    /// resource is combined with. These are the same objects the root's CombineBaseRights changed,
    /// so denies at the root are already subtracted here.
    /// </summary>
    private List<AccessNode.AccessEntry> rootEntries;
    private AccountNameResolver resolver = new AccountNameResolver();
    /// <summary>
    /// Scan clears this at the start, so a Cancel made before Scan begins has no effect.
    /// </summary>
    private CancelToken cancel = new CancelToken();

    /// <summary>
    /// Combines the allow entries of one object with the inherited entries and removes denied rights
    ///</summary>
    /// <returns>the allow entries that keep some rights</returns>
    private List<AccessNode.AccessEntry> CombineBaseRights(List<AccessNode.AccessEntry> inheritedEntries, List<AccessNode.AccessEntry> entries)
    {
        // An element takes bits from every inherited entry with an equal SID, but Combine adds
        // them only when both are allow or both are deny: allow ReadProperty (0x10) plus an
        // inherited allow ListChildren (0x4) gives 0x14.
        List<AccessNode.AccessEntry> denyEntries = new List<AccessNode.AccessEntry>();
        List<AccessNode.AccessEntry> allowEntries = new List<AccessNode.AccessEntry>();

        foreach (AccessNode.AccessEntry element in entries)
        {
            if (inheritedEntries != null)
            {
                foreach (AccessNode.AccessEntry inheritedEntry in inheritedEntries)
                    if (element.Sid().Equals(inheritedEntry.Sid())) element.Combine(inheritedEntry);
            }
            if (!element.IsEmpty())
            {
                if (element.IsAllow())
                    allowEntries.Add(element);
                else denyEntries.Add(element);
            }
        }

        // Every deny is subtracted from every allow, whatever its SID: allow 0x30 with deny
        // WriteProperty (0x20) leaves ReadProperty (0x10). Allow entries left with no bits are
        // removed.
        if (denyEntries.Count != 0)
        {
            foreach (AccessNode.AccessEntry allowItem in allowEntries)
            {
                foreach (AccessNode.AccessEntry denyItem in denyEntries)
                {
                    allowItem.MergeFrom(denyItem);
                }
            }
            allowEntries.RemoveAll(IsEmptyEntry);
        }
        return allowEntries;
    }

    /// <summary>
    /// Logs the effective permissions of a node and walks its children
    ///</summary>
    /// <returns>true if the node or one of its children has inherited entries</returns>
    private bool Open(AccessNode node, ILogSink resultCallBack, SecurityIdentifier[] sids, bool skipInherited, bool isRoot)
    {
        bool hasInherited = false;
        bool childrenHaveInherited = false;
        bool skipChildren = false;

        try
        {
            nodeCount++;
            // Reports at the 1000th, 2000th and each later thousandth node.
            if (nodeCount % 1000 == 0)
            {
                resultCallBack.OnUpdateProgress("Number " + nodeCount.ToString() + " - " + node.Name());
            }

            List<AccessNode.AccessEntry> entries = node.CollectAccessEntries(sids, resolver, cancel);

            if (isRoot)
                rootEntries = entries;

            cancel.ThrowIfCancelled();

            if (entries != null)
            {
                // The root is combined with nothing, not with itself; every other node is combined
                // with the root's entries.
                List<AccessNode.AccessEntry> allowedEntries = CombineBaseRights(isRoot ? null : rootEntries, entries);

                // A root whose entries leave no allow rights skips its whole subtree; a root with
                // null entries still walks its children.
                if (isRoot && allowedEntries.Count == 0)
                    skipChildren = true;

                foreach (AccessNode.AccessEntry element in allowedEntries)
                {
                    // Inherited entries count toward the result even when skipInherited keeps them
                    // out of the log.
                    if (!hasInherited && element.IsInherited()) hasInherited = true;

                    if (!skipInherited || !element.IsInherited())
                    {
                        resultCallBack.OnLogEPEntry(node, element);
                        cancel.ThrowIfCancelled();
                    }
                }
            }
        }
        catch (CancelToken.CancellationException)
        {
            // Kept apart from the general handler so that a cancellation is not logged as a node
            // error; checking the token again lets it leave the recursion.
            cancel.ThrowIfCancelled();
        }
        catch (Exception ex)
        {
            // A failure on this node is logged, and its children are still walked.
            resultCallBack.OnLogError(node.Name() + ": " + ex.Message);
        }

        if (!skipChildren)
        {
            try
            {
                AccessNode[] children = node.GetChildren(cancel);
                if (children != null)
                {
                    foreach (AccessNode child in children)
                    {
                        if (Open(child, resultCallBack, sids, skipInherited, false))
                            childrenHaveInherited = true;
                        cancel.ThrowIfCancelled();
                    }
                }
            }
            catch (CancelToken.CancellationException)
            {
                cancel.ThrowIfCancelled();
            }
            catch (Exception ex)
            {
                // A failure in GetChildren is logged against this node, and none of its children
                // are walked.
                resultCallBack.OnLogError(node.Name() + ": " + ex.Message);
            }
        }

        return hasInherited || childrenHaveInherited;
    }

    /// <summary>
    /// Reads the token groups of the account from a domain controller of the given domain
    ///</summary>
    private static void GetParticipants(string domainNameSpl_0, SecurityIdentifier accountSID, List<SecurityIdentifier> groups)
    {
        string dcName = NetAPIHelpers.GetDCNameForDomain(domainNameSpl_0, true);
        string path = "LDAP://" + dcName;
        string raw_flt = String.Format("(objectSid={0})", accountSID);

        DirectoryEntry searchRoot = new DirectoryEntry();
        searchRoot.Path = path;
        DirectorySearcher userSearcher = new DirectorySearcher();
        userSearcher.SearchRoot = searchRoot;
        userSearcher.Filter = raw_flt;
        SearchResult userRes = userSearcher.FindOne();
        userSearcher.Dispose();
        searchRoot.Dispose();

        if (userRes != null)
        {
            using (DirectoryEntry user = userRes.GetDirectoryEntry())
            {
                // tokenGroups is a constructed attribute, returned only after an explicit
                // RefreshCache; it holds the SIDs of the account's groups, including nested ones,
                // as binary values.
                user.RefreshCache(new string[] { "tokenGroups" });

                PropertyValueCollection property = user.Properties["tokenGroups"];

                if (property != null)
                {
                    foreach (Byte[] arrByte in property)
                    {
                        SecurityIdentifier groupSID = new SecurityIdentifier(arrByte, 0);
                        groups.Add(groupSID);
                    }
                }
            }
        }
    }

    private string[] ResolveGroupNames(List<SecurityIdentifier> groups)
    {
        List<string> names = new List<string>();
        foreach (SecurityIdentifier groupSID in groups)
        {
            names.Add(resolver.ResolveAccountName(groupSID));
        }
        return names.ToArray();
    }

    /// <summary>
    /// AccountName to SID, followed by the SIDs of its groups and the well-known groups
    /// </summary>
    private SecurityIdentifier[] GetSecurityIds(String accountName, ILogSink log)
    {
        List<SecurityIdentifier> securityGroups = new List<SecurityIdentifier>();

        char[] separators = new char[1];

        separators[0] = '\\';

        string[] nameParts = accountName.Split(separators);
        string userName = nameParts.Length == 1 ? nameParts[0] : nameParts[1];
        string accountDomainName = nameParts.Length == 2 ? nameParts[0] : string.Empty;

        string dcName = null;
        // A failed controller lookup is swallowed and leaves dcName null; that null is passed to
        // GetSIDByName and also skips the group lookup.
        try
        {
            if (accountDomainName != string.Empty)
            {
                dcName = NetAPIHelpers.GetDCNameForDomain(accountDomainName, false);
            }
        }
        catch (Exception) { }

        string accountDomain;

        SecurityIdentifier sid = NetAPIHelpers.GetSIDByName(dcName, userName, out accountDomain);

        cancel.ThrowIfCancelled();

        if (dcName != null)
        {
            GetParticipants(accountDomainName, sid, securityGroups);
        }

        cancel.ThrowIfCancelled();

        // Logged before the well-known SIDs are added, so only directory groups are listed.
        string[] groupNames = ResolveGroupNames(securityGroups);
        log.OnLogGroupMembership(groupNames);

        // Added for every account, so rules for these SIDs always match. A null domain SID is
        // accepted because none of these types is domain-relative.
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.NetworkSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.WorldSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.BatchSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.InteractiveSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.LocalSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.RemoteLogonIdSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.DialupSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.ServiceSid, null));
        securityGroups.Add(new SecurityIdentifier(WellKnownSidType.TerminalServerSid, null));

        // The account SID goes first because CollectAccessEntries marks only entries equal to the
        // first SID.
        securityGroups.Insert(0, sid);

        return securityGroups.ToArray();
    }

    public void Scan(string accountName, bool skipInherited, ResourceItem[] resources, ILogSink log)
    {
        cancel.SetCancelled(false);
        nodeCount = 0;
        rootEntries = null;

        try
        {
            string progress = string.Format("Starting - taking information", accountName);
            log.OnUpdateProgress(progress);

            // A failure here, cancellation included, reaches the outer handler and ends the scan
            // with one logged message.
            SecurityIdentifier[] securityGroups = GetSecurityIds(accountName, log);

            cancel.ThrowIfCancelled();

            foreach (ResourceItem file in resources)
            {
                log.OnLogEPResource(file);

                progress = string.Format(StringTable.ky(-1721526843), file.GetPath(), file.Label());
                log.OnUpdateProgress(progress);

                cancel.ThrowIfCancelled();

                try
                {
                    AccessNode root = file.OpenRoot(cancel);

                    cancel.ThrowIfCancelled();

                    // The node OpenRoot returns is always the root of its resource.
                    Open(root, log, securityGroups, skipInherited, true);

                    cancel.ThrowIfCancelled();
                }
                catch (CancelToken.CancellationException)
                {
                    // The cancellation leaves the loop for the outer handler, so no later resource
                    // is scanned; other errors skip only this resource.
                    cancel.ThrowIfCancelled();
                }
                catch (Exception ex)
                {
                    log.OnLogError("for resource " + file.GetPath() + ": " + ex.Message);
                }
            }
        }
        catch (Exception ex)
        {
            log.OnLogError(ex.Message);
        }
    }

    public void Cancel()
    {
        // The running walk stops at its next token check.
        cancel.SetCancelled(true);
    }

    private static bool IsEmptyEntry(AccessNode.AccessEntry entry)
    {
        return entry.IsEmpty();
    }
}
