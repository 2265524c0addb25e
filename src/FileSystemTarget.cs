/*
 * Presents a folder path as a report target whose scan walks a tree of folder nodes. OpenRoot
 * wraps the path in a node, each node lists its subfolders as child nodes, and it turns its own
 * access rules into entries that look up SIDs and account names when asked. An entry can be
 * narrowed by a deny entry or widened by an entry of the same type, and either way the wrapped
 * rule is swapped for a rebuilt one rather than changed in place. Cancellation is checked after
 * each listing and after each child or rule.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

internal sealed class FileSystemTarget : ResourceItem
{
    private string path = string.Empty;

    public FileSystemTarget(string path)
    {
        this.path = path;
    }

    public override string GetPath()
    {
        return path;
    }

    public override string Label()
    {
        return "Folder";
    }

    public override ProviderKind Kind()
    {
        return ProviderKind.rtFS;
    }

    /// <summary>
    /// Reading the security of every folder needs the backup privilege.
    /// </summary>
    public override bool RequiresPrivilege()
    {
        return true;
    }

    public override AccessNode OpenRoot(CancelToken cancel)
    {
        // The DirectoryInfo constructor does not check that the folder exists, so a missing path
        // only fails later, when children or access rules are read.
        return new FolderNode(new DirectoryInfo(path));
    }

    private sealed class FolderNode : AccessNode
    {
        private DirectoryInfo directoryInfo;

        public FolderNode(DirectoryInfo directoryInfo_)
        {
            this.directoryInfo = directoryInfo_;
        }

        public override bool IsContainer()
        {
            return true;
        }

        public override string Name()
        {
            return directoryInfo.FullName;
        }

        public override AccessNode[] GetChildren(CancelToken cancel)
        {
            // The whole listing is fetched before the first cancellation check, so a cancel during
            // a slow enumeration only takes effect once it returns.
            DirectoryInfo[] subfolders = directoryInfo.GetDirectories();
            cancel.ThrowIfCancelled();
            List<FolderNode> retvec = new List<FolderNode>();

            foreach (DirectoryInfo subfolder in subfolders)
            {
                retvec.Add(new FolderNode(subfolder));
                cancel.ThrowIfCancelled();
            }
            return retvec.ToArray();
        }

        protected override bool IsMemberOf(SecurityIdentifier sidFromACE, SecurityIdentifier searchedSid)
        {
            // Folder entries never count a SID as a member of another, so only direct matches on
            // the SID apply to folders.
            return false;
        }

        public override List<AccessEntry> GetAccessEntries(CancelToken cancel, AccountNameResolver resolver)
        {
            DirectorySecurity sec = directoryInfo.GetAccessControl(AccessControlSections.Access);
            // Passing true, true returns both explicit and inherited rules, with each identity
            // given as a SecurityIdentifier rather than an account name.
            AuthorizationRuleCollection coll = sec.GetAccessRules(true, true, typeof(SecurityIdentifier));

            List<AccessEntry> resvec = new List<AccessEntry>();
            // The cast holds because a DirectorySecurity yields FileSystemAccessRule objects.
            foreach (FileSystemAccessRule rule in coll)
            {
                resvec.Add(new FileSystemAccessEntry(rule, resolver));
                cancel.ThrowIfCancelled();
            }
            return resvec;
        }

        /// <summary> One access rule of a folder
        ///</summary>
        internal sealed class FileSystemAccessEntry : AccessEntry
        {
            private FileSystemAccessRule rule;
            private AccountNameResolver resolver;

            public FileSystemAccessEntry(FileSystemAccessRule rule, AccountNameResolver resolver)
            {
                this.rule = rule;
                this.resolver = resolver;
            }

            public override SecurityIdentifier Sid()
            {
                return (SecurityIdentifier)rule.IdentityReference.Translate(typeof(SecurityIdentifier));
            }

            public override string AccountName()
            {
                // Sid() runs the translation again on every call, and the resolver maps the result
                // to a name.
                return resolver.ResolveAccountName(Sid());
            }

            public override bool IsAllow()
            {
                return rule.AccessControlType == AccessControlType.Allow;
            }

            public override bool IsInherited()
            {
                return rule.IsInherited;
            }

            public override string RightsDescription()
            {
                return rule.FileSystemRights.ToString();
            }

            /// <summary>
            /// Other must be a FileSystemAccessEntry. Its rights bits are cleared from this rule.
            /// Synchronize stays: the framework gives it to every allow rule, and alone it grants
            /// nothing.
            /// </summary>
            public override void MergeFrom(AccessEntry other)
            {
                Trace.Assert(other.GetType() == typeof(FileSystemAccessEntry));

                if (!other.IsEmpty())
                {
                    FileSystemAccessRule deny = ((FileSystemAccessEntry)other).GetRule();
                    // Example: an allow of ReadAndExecute|Synchronize merged with a deny of
                    // Read|Synchronize keeps ExecuteFile|Synchronize, since ReadAndExecute is the
                    // Read bits plus ExecuteFile.
                    FileSystemRights bits = rule.FileSystemRights & ~(deny.FileSystemRights & ~FileSystemRights.Synchronize);

                    // The rule is rebuilt only when bits actually changed.
                    if (bits != rule.FileSystemRights)
                        Rebuild(bits);
                }
            }

            /// <summary>
            /// Other must be a FileSystemAccessEntry of the same SID. When both allow or both deny,
            /// its rights bits are added to this rule.
            /// </summary>
            public override void Combine(AccessEntry other)
            {
                Trace.Assert(other.GetType() == typeof(FileSystemAccessEntry));

                FileSystemAccessRule otherRule = ((FileSystemAccessEntry)other).GetRule();

                // An allow and a deny rule are never combined. A call with mismatched types leaves
                // this rule unchanged.
                if (otherRule.AccessControlType == rule.AccessControlType)
                {
                    FileSystemRights bits = rule.FileSystemRights | otherRule.FileSystemRights;

                    if (bits != rule.FileSystemRights)
                        Rebuild(bits);
                }
            }

            public override bool IsEmpty()
            {
                // A rule holding only Synchronize counts as empty, so MergeFrom ignores a deny
                // entry that has nothing but that bit.
                return (rule.FileSystemRights & ~FileSystemRights.Synchronize) == 0;
            }

            public FileSystemAccessRule GetRule()
            {
                return rule;
            }

            /// <summary>
            /// Made through the rule factory so that the rebuilt rule stays inherited when this
            /// one was.
            /// </summary>
            private void Rebuild(FileSystemRights bits)
            {
                // The new DirectorySecurity serves only as a factory. The rule object is replaced,
                // so a caller still holding an earlier GetRule result keeps the old bits.
                rule = (FileSystemAccessRule)new DirectorySecurity().AccessRuleFactory(Sid(), (int)bits,
                    rule.IsInherited, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType);
            }
        }
    }
}
