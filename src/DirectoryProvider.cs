/*
 * Scans Active Directory objects for effective permissions. The provider turns a slash-separated
 * path into an LDAP path, checks the object with a base search and returns a node over it. Nodes
 * list their child objects, read each object's access rules as SIDs, drop rules for Authenticated
 * Users and some Everyone extended-right rules, and wrap the rest as entries. Entries format their
 * rights bits as text, and they add or subtract rights from other entries by rebuilding their
 * rule. Two per-domain caches are shared by all nodes of a provider: extended-right GUID to
 * display name, loaded when the root opens, and schema GUID to name, filled lazily by searches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;

internal sealed partial class DirectoryProvider : ResourceItem
{
    private string domainName = string.Empty;

    public DirectoryProvider(string domainName)
    {
        this.domainName = domainName;

        // Only the first segment, the domain, goes to the caches: corp.local/Users/Sales gives
        // corp.local.
        string[] domainNameSpl = domainName.Split('/');

        schemaCache = new SchemaCache(domainNameSpl[0]);
        guidResolver = new GuidResolver(domainNameSpl[0]);
    }

    public override string GetPath()
    {
        return domainName;
    }

    public override string Label()
    {
        return StringTable.ky(-1721527702);
    }

    public override ProviderKind Kind()
    {
        return ProviderKind.rtAD;
    }

    public override bool RequiresPrivilege()
    {
        return false;
    }

    public override AccessNode OpenRoot(CancelToken cancel)
    {
        string adsPath = "LDAP://" + BuildDistinguishedPath(this.domainName);

        DirectoryEntry searchRoot = new DirectoryEntry();
        searchRoot.Path = adsPath;

        DirectorySearcher search = new DirectorySearcher();
        search.SearchRoot = searchRoot;
        search.SearchScope = SearchScope.Base;

        // The base-scope search only checks that the object itself exists. Null is returned when
        // it does not, or when no entry can be read from the result.
        SearchResult res = search.FindOne();
        search.Dispose();
        searchRoot.Dispose();
        if (res == null) return null;

        cancel.ThrowIfCancelled();

        DirectoryEntry dirEntryObj = res.GetDirectoryEntry();

        if (dirEntryObj == null) return null;

        // Runs on every OpenRoot call before the node is handed out; GUIDs already present are
        // skipped, so reloading does not fail on duplicates.
        schemaCache.LoadSchemaNames();

        cancel.ThrowIfCancelled();

        return new DirectoryNode(dirEntryObj, schemaCache, guidResolver);
    }

    private static bool IsWellKnownContainer(string name)
    {
        string[] containers = new string[8]
        {
            StringTable.ky(-1721527736),
            StringTable.ky(-1721527738),
            StringTable.ky(-1721527722),
            StringTable.ky(-1721527774),
            StringTable.ky(-1721527806),
            StringTable.ky(-1721527777),
            StringTable.ky(-1721527561),
            StringTable.ky(-1721527590)
        };
        foreach (string container in containers)
        {
            if (container.Equals(name, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Turns "domain/a/b" into "domain/" followed by the segments from last to first, each wrapped
    /// in string table text, then every dot-separated label of the domain.
    /// </summary>
    private static string BuildDistinguishedPath(string path)
    {
        string result = string.Empty;
        // All trailing slashes are removed first, so corp.local/A/ is handled like corp.local/A.
        if (path.EndsWith("/"))
            path = path.TrimEnd('/');

        string[] parts = path.Split('/');
        if (parts.Length == 0)
            return result;
        result += parts[0];
        // A bare domain is returned as it is, with none of the label texts appended.
        if (parts.Length == 1)
            return result;
        result += "/";
        // Segments are written from last to first: corp.local/A/B writes B and then A.
        for (int i = parts.Length - 1; i > 0; i--)
        {
            // Only the segment directly below the domain is tested against the well-known names,
            // and only it can get the first prefix text; deeper segments always get the second.
            if (i == 1 && IsWellKnownContainer(parts[i]))
                result += StringTable.ky(-1721527623);
            else
                result += StringTable.ky(-1721527629);
            result += parts[i];
            result += StringTable.ky(-1721527667);
        }

        // Each dot-separated label is appended in order, the first after one text and each later
        // label after another; corp.local gives two labels.
        string[] domainParts = parts[0].Split('.');
        result = result + StringTable.ky(-1721527675) + domainParts[0];
        for (int i = 1; i < domainParts.Length; i++)
            result = result + StringTable.ky(-1721527649) + domainParts[i];
        return result;
    }

    #region private
    private SchemaCache schemaCache;
    private GuidResolver guidResolver;
    #endregion

    /// <summary>
    /// Maps extended-right GUIDs to display names for one domain.
    /// </summary>
    private sealed class SchemaCache
    {
        public SchemaCache(string domainName)
        {
            this.domainName = domainName;
        }

        public void LoadSchemaNames()
        {
            // RootDSE supplies the schema naming context. The Extended-Rights container under it
            // has one child per extended right, carrying rightsGuid and displayName.
            DirectoryEntry rootSchemaEntry = new DirectoryEntry("LDAP://" + domainName + "/RootDSE");
            DirectoryEntry schema = new DirectoryEntry("LDAP://CN=Extended-Rights," + rootSchemaEntry.Properties["schemaNamingContext"].Value);
            foreach (DirectoryEntry entry in schema.Children)
            {
                // Keys are the rightsGuid values as read, so a GUID listed twice keeps its first
                // display name.
                if (!guidTable.ContainsKey(entry.Properties["rightsGuid"].Value))
                {
                    guidTable.Add(entry.Properties["rightsGuid"].Value, entry.Properties["displayName"].Value);
                }
            }
        }

        public string GetNameForGuid(Guid guid)
        {
            // The lookup key is guid.ToString(), lowercase with hyphens. A stored key that differs
            // in case, form or type is not found, and the text GUID: plus the GUID is returned
            // instead.
            string displayName = (string)guidTable[guid.ToString()];
            if (displayName != null) return displayName;

            return "GUID:" + guid.ToString();
        }

        /// <summary>
        /// An ObjectType of Guid.Empty means the rule is not limited to one extended right or
        /// property.
        /// </summary>
        public static bool IsEmptyGuid(System.Guid extendRightGuid)
        {
            Guid AllExtendedRights = Guid.Empty;
            return extendRightGuid == AllExtendedRights;
        }
        #region private
        private string domainName;
        private Hashtable guidTable = new Hashtable();
        #endregion
    }

    private sealed partial class DirectoryNode : AccessNode
    {
        private DirectoryEntry directoryEntry;
        private SchemaCache schemaCache;
        private GuidResolver guidResolver;
        private bool isRoot;

        /// <summary>
        /// Used for the resource root; nodes made by GetChildren use the private constructor.
        /// </summary>
        public DirectoryNode(DirectoryEntry directoryEntry_,
                         SchemaCache schemaCache_,
                         GuidResolver guidResolver_)
        {
            this.directoryEntry = directoryEntry_;
            this.schemaCache = schemaCache_;
            this.guidResolver = guidResolver_;
            this.isRoot = true;
        }

        private DirectoryNode(DirectoryEntry directoryEntry_,
                                  SchemaCache schemaCache_,
                                 GuidResolver guidResolver_,
                                  bool isRootChild)
        {
            this.directoryEntry = directoryEntry_;
            this.schemaCache = schemaCache_;
            this.guidResolver = guidResolver_;
            this.isRoot = isRootChild;
        }

        public override bool IsContainer()
        {
            // Every directory object is treated as possibly having children; GetChildren finds
            // out.
            return true;
        }

        public override string Name()
        {
            string path = directoryEntry.Path;
            if (!path.StartsWith("LDAP://"))
                return path;
            path = path.Substring(7);
            int ldapindex = path.IndexOf('/');
            if (ldapindex == -1)
                return path;
            string prefix = path.Substring(0, ldapindex);
            path = path.Substring(ldapindex + 1);
            string[] res = path.Split(',');
            int i;
            // With fewer than three components, only the server part is returned.
            if (res.Length < 3)
                return prefix;
            string name = prefix;
            for (i = res.Length - 3; i >= 0; i--)
            {
                string str = string.Empty;
                // A component without '=' is used whole.
                int index = res[i].IndexOf('=');
                if (index == -1)
                    str = res[i];
                else
                    str = res[i].Substring(index + 1);
                name += "/" + str;
            }
            return name;
        }

        public override AccessNode[] GetChildren(CancelToken cancel)
        {
            // Returns null only when the entry has no children collection; otherwise it returns
            // one node per child, sharing the same caches.
            DirectoryEntries entrs = directoryEntry.Children;
            if (entrs == null)
                return null;
            cancel.ThrowIfCancelled();
            List<DirectoryNode> retvec = new List<DirectoryNode>();

            foreach (DirectoryEntry entr in entrs)
            {
                retvec.Add(new DirectoryNode(entr, schemaCache, guidResolver, false));
                cancel.ThrowIfCancelled();
            }
            return retvec.ToArray();
        }

        protected override bool IsMemberOf(SecurityIdentifier sidFromACE, SecurityIdentifier searchedSid)
        {
            // Directory rules therefore match only by exact SID in CollectAccessEntries.
            return false;
        }

        public override List<AccessEntry> GetAccessEntries(CancelToken cancel, AccountNameResolver resolver)
        {
            ActiveDirectorySecurity sec = directoryEntry.ObjectSecurity;
            // A null security object or rule collection yields null, which CollectAccessEntries
            // treats as no entries.
            if (sec == null)
                return null;
            // Reads both explicit and inherited rules, with identities given as SIDs.
            AuthorizationRuleCollection coll = sec.GetAccessRules(true, true, typeof(SecurityIdentifier));
            if (coll == null)
                return null;

            List<AccessEntry> resvec = new List<AccessEntry>();
            foreach (ActiveDirectoryAccessRule ace in coll)
            {
                SecurityIdentifier trustee = (SecurityIdentifier)ace.IdentityReference.Translate(typeof(SecurityIdentifier));
                // Rules for Authenticated Users are dropped, so directory scans never report them,
                // although that SID is among the searched ones.
                if (trustee.IsWellKnown(WellKnownSidType.AuthenticatedUserSid))
                    continue;
                // Also dropped: a rule for Everyone whose rights are exactly ExtendedRight,
                // compared with == so no other bit may be set, covering all extended rights (empty
                // ObjectType) on user, group, computer or domain objects.
                if (ace.ActiveDirectoryRights == ActiveDirectoryRights.ExtendedRight &&
                    SchemaCache.IsEmptyGuid(ace.ObjectType) &&
                    (directoryEntry.SchemaClassName == "user" || directoryEntry.SchemaClassName == "group" || directoryEntry.SchemaClassName == "computer" || directoryEntry.SchemaClassName == "domain") &&
                    trustee.IsWellKnown(WellKnownSidType.WorldSid))
                    continue;

                resvec.Add(new DirectoryAccessEntry(ace, schemaCache, guidResolver, resolver));
                cancel.ThrowIfCancelled();
            }
            return resvec;
        }

        #region private

        /// <summary> One access rule of a directory object
        ///</summary>
        internal sealed partial class DirectoryAccessEntry : AccessEntry
        {
            #region private
            /// <summary>
            /// The wrapped rule; Rebuild replaces it whenever Combine or MergeFrom changes its
            /// bits.
            /// </summary>
            private ActiveDirectoryAccessRule ace;
            private SchemaCache schemaCache;
            private AccountNameResolver resolver;
            private GuidResolver guidResolver;

            #endregion

            public DirectoryAccessEntry(ActiveDirectoryAccessRule ace,
                                    SchemaCache schemaCache,
                                    GuidResolver guidResolver,
                                    AccountNameResolver resolver)
            {
                this.ace = ace;
                this.schemaCache = schemaCache;
                this.guidResolver = guidResolver;
                this.resolver = resolver;
            }

            public override SecurityIdentifier Sid()
            {
                // Translated on every call; GetAccessRules already returned the identity as a SID.
                return (SecurityIdentifier)ace.IdentityReference.Translate(typeof(SecurityIdentifier));
            }

            public override string AccountName()
            {
                return resolver.ResolveAccountName(Sid());
            }

            public override bool IsAllow()
            {
                return this.ace.AccessControlType == AccessControlType.Allow;
            }

            public override bool IsInherited()
            {
                return this.ace.IsInherited;
            }

            /// <summary>Permissions string </summary>
            public override string RightsDescription()
            {
                // Only rights exactly equal to ExtendedRight are named from the extended-right
                // table; ExtendedRight together with other bits goes through FormatRights.
                if ((ace.ActiveDirectoryRights) == ActiveDirectoryRights.ExtendedRight)
                {
                    return schemaCache.GetNameForGuid(this.ace.ObjectType);
                }
                return FormatRights(ace.ActiveDirectoryRights, ace.ObjectType);
            }

            public override void MergeFrom(AccessEntry other)
            {
                // The other entry's SID and allow or deny type are not checked, so the caller
                // decides which entries are subtracted.
                Trace.Assert(other.GetType() == typeof(DirectoryAccessEntry));

                if (!other.IsEmpty())
                {
                    DirectoryAccessEntry deny = (DirectoryAccessEntry)other;

                    ActiveDirectoryAccessRule denyRule = deny.GetRule();

                    if (denyRule.ActiveDirectoryRights != 0)
                    {
                        // With this rule at 0x30 (ReadProperty and WriteProperty) and the other at
                        // 0x20 (WriteProperty), the result is 0x10; unchanged bits skip the
                        // rebuild.
                        ActiveDirectoryRights bits = ace.ActiveDirectoryRights & ~denyRule.ActiveDirectoryRights;

                        if (bits != ace.ActiveDirectoryRights)
                            Rebuild(bits);
                    }
                }
            }

            /// <summary>
            /// Other must be a DirectoryAccessEntry of the same SID. When both allow or both deny,
            /// its rights bits are added to this rule.
            /// </summary>
            public override void Combine(AccessEntry other)
            {
                Trace.Assert(other.GetType() == typeof(DirectoryAccessEntry));

                ActiveDirectoryAccessRule otherRule = ((DirectoryAccessEntry)other).GetRule();

                // An allow is never combined with a deny, and the SID is not compared here.
                if (otherRule.AccessControlType == ace.AccessControlType)
                {
                    ActiveDirectoryRights bits = ace.ActiveDirectoryRights | otherRule.ActiveDirectoryRights;

                    if (bits != ace.ActiveDirectoryRights)
                        Rebuild(bits);
                }
            }

            public override bool IsEmpty()
            {
                // True when no rights bit is left, which makes CombineBaseRights drop the entry.
                return this.ace.ActiveDirectoryRights == 0;
            }

            public ActiveDirectoryAccessRule GetRule()
            {
                return ace;
            }

            private void Rebuild(ActiveDirectoryRights bits)
            {
                // The new rule keeps the SID, type, object type, inheritance type and inherited
                // object type. It is built as a non-inherited rule, so IsInherited returns false
                // for any entry whose bits changed.
                ace = new ActiveDirectoryAccessRule(Sid(), bits,
                    ace.AccessControlType, ace.ObjectType,
                    ace.InheritanceType, ace.InheritedObjectType);
            }

            private static void ResultUpend(ref string result, string plus)
            {
                // Joins the parts with a comma and a space, with none before the first part.
                if (result != string.Empty) result += ", ";
                result += plus;
            }

            private string FormatRights(ActiveDirectoryRights cont, Guid guid)
            {
                string result = string.Empty;
                // GenericAll is tested by equality, so only the full set gives the single text;
                // any other value lists its bits one by one.
                if (cont == ActiveDirectoryRights.GenericAll)
                {
                    ResultUpend(ref result, StringTable.ky(-1721527963));
                    return result;
                }
                // Bits are checked in this fixed order. Bits with no test, such as ListObject
                // (0x80), add nothing: GenericRead (0x20094) lists ReadProperty, ListChildren and
                // ReadControl, and a value with no tested bit gives an empty string.
                if ((cont & ActiveDirectoryRights.ReadProperty) != 0)
                {
                    // With a property GUID, the text is followed by the resolved schema name,
                    // which is empty when the GUID is not found.
                    if (guid == System.Guid.Empty)
                    {
                        ResultUpend(ref result, StringTable.ky(-1721527992));
                    }
                    else
                    {
                        ResultUpend(ref result, StringTable.ky(-1721527982) + guidResolver.ResolveGuid(guid));
                    }
                }

                if ((cont & ActiveDirectoryRights.WriteProperty) != 0)
                {
                    if (guid == System.Guid.Empty)
                    {
                        ResultUpend(ref result, StringTable.ky(-1721528018));
                    }
                    else
                    {
                        ResultUpend(ref result, StringTable.ky(-1721528055) + guidResolver.ResolveGuid(guid));
                    }
                }

                if ((cont & ActiveDirectoryRights.AccessSystemSecurity) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721528058));
                }

                if ((cont & ActiveDirectoryRights.CreateChild) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721527838));
                }

                if ((cont & ActiveDirectoryRights.DeleteChild) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721527859));
                }

                if ((cont & ActiveDirectoryRights.DeleteTree) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721527896));
                }

                if ((cont & ActiveDirectoryRights.ListChildren) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721527875));
                }

                if ((cont & ActiveDirectoryRights.ReadControl) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721527935));
                }

                if ((cont & ActiveDirectoryRights.Self) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721528216));
                }

                if ((cont & ActiveDirectoryRights.WriteDacl) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721528248));
                }

                if ((cont & ActiveDirectoryRights.WriteOwner) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721528239));
                }

                if ((cont & ActiveDirectoryRights.Delete) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721528284));
                }

                if ((cont & ActiveDirectoryRights.ExtendedRight) != 0)
                {
                    ResultUpend(ref result, StringTable.ky(-1721528271));
                }

                return result;
            }
        }
        #endregion
    }

    /// <summary>
    /// Maps schema GUIDs to the cn of the matching object, searching the domain's default naming
    /// context and caching every answer, misses included.
    /// </summary>
    private sealed class GuidResolver
    {
        public GuidResolver(string domainName)
        {
            this.domainName = domainName;
        }

        private DirectorySearcher GetSearcher()
        {
            // The naming-context entry is created once, on first use, and kept for all later
            // searches.
            if (rootNC == null)
            {
                DirectoryEntry rootDse = new DirectoryEntry("LDAP://" + domainName + "/RootDSE");
                rootNC = new DirectoryEntry("LDAP://" + rootDse.Properties["defaultnamingcontext"].Value);
                rootDse.Dispose();
            }
            // A new searcher is made per lookup; ResolveGuid disposes it after FindOne.
            DirectorySearcher search = new DirectorySearcher();
            search.SearchRoot = rootNC;
            search.SearchScope = System.DirectoryServices.SearchScope.Subtree;
            return search;
        }

        public string ResolveGuid(System.Guid guid)
        {
            string key = guid.ToString();
            // A cached empty string is not null, so GUIDs that were not found are not searched
            // again.
            string objectClassName = (string)guidTable[key];
            if (objectClassName != null)
                return objectClassName;
            DirectorySearcher search = GetSearcher();
            search.Filter = "(schemaIDGUID=";
            // The filter needs the GUID as escaped bytes in ToByteArray order, two hex digits each.
            byte[] bytes = guid.ToByteArray();
            foreach (byte b in bytes)
                search.Filter += "\\" + b.ToString("x2");
            search.Filter += ")";
            SearchResult result = search.FindOne();
            search.Dispose();
            // No match gives an empty name rather than an exception.
            if (result == null)
                objectClassName = string.Empty;
            else
            {
                DirectoryEntry entry = result.GetDirectoryEntry();
                objectClassName = entry.Properties["cn"].Value.ToString();
                entry.Dispose();
            }
            // Add cannot meet a duplicate here, because the key was just found missing.
            guidTable.Add(key, objectClassName);
            return objectClassName;
        }

        #region private
        private string domainName;
        private DirectoryEntry rootNC;
        private Hashtable guidTable = new Hashtable();
        #endregion
    }
}
