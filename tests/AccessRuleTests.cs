/*
 * Unit tests for folder access entries and for a whole scan over a fake node tree. Each entry is
 * built from a single-ACE SDDL string and created by reflection, because its class is nested
 * inside the private FolderNode. The merge and combine tests check rights bits, and the collect
 * test checks SID filtering and marking. The scan test runs LogWriter over fake targets and reads
 * the report rows back out of the HTML table cells.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The rules a report rests on, over folder access rules built from SDDL.
/// </summary>
public class AccessRuleTests
{
    static readonly SecurityIdentifier Everyone = new SecurityIdentifier("S-1-1-0");
    static readonly SecurityIdentifier Users = new SecurityIdentifier("S-1-5-32-545");

    /// <summary> The folder entry for one ACE such as "A;;0x1;;;WD" </summary>
    static AccessNode.AccessEntry Entry(string ace)
    {
        DirectorySecurity security = new DirectorySecurity();
        security.SetSecurityDescriptorSddlForm("D:(" + ace + ")");
        // The DACL holds a single ACE, so index zero is that rule. Rules are read as SIDs, as
        // GetAccessEntries does.
        AuthorizationRule rule = security.GetAccessRules(true, true, typeof(SecurityIdentifier))[0];
        Type node = typeof(FileSystemTarget).GetNestedType("FolderNode", BindingFlags.NonPublic);
        return (AccessNode.AccessEntry)Activator.CreateInstance(node.GetNestedType("FileSystemAccessEntry", BindingFlags.NonPublic), rule, new AccountNameResolver());
    }

    [Fact]
    public void DenyClearsItsRightsFromAnAllowUntilNoneAreLeft()
    {
        AccessNode.AccessEntry allow = Entry("A;;0x1f01ff;;;WD");
        // The deny mask 0x116 is exactly the Write bits, so the FullControl allow 0x1f01ff drops
        // to FullControl without Write. Other bits remain, so the entry is not empty.
        allow.MergeFrom(Entry("D;;0x116;;;WD"));
        Assert.Equal((FileSystemRights.FullControl & ~FileSystemRights.Write).ToString(), allow.RightsDescription());
        Assert.False(allow.IsEmpty());

        // A full deny clears every bit except Synchronize, which MergeFrom never removes, and
        // IsEmpty ignores that bit.
        allow.MergeFrom(Entry("D;;0x1f01ff;;;WD"));
        Assert.True(allow.IsEmpty());
    }

    [Fact]
    public void CombineAddsTheRootRightsOfTheSameTypeAndKeepsInheritance()
    {
        AccessNode.AccessEntry entry = Entry("A;ID;0x1;;;WD");
        // A deny never combines into an allow, so the rights stay at ReadData (0x1).
        entry.Combine(Entry("D;;0x116;;;WD"));
        Assert.Equal(FileSystemRights.ReadData.ToString(), entry.RightsDescription());

        // Both are allows: 0x1 | 0x116 gives ReadData plus Write. Rebuild passes the old
        // IsInherited, so the ID flag of the first ACE survives.
        entry.Combine(Entry("A;;0x116;;;WD"));
        Assert.Equal((FileSystemRights.ReadData | FileSystemRights.Write).ToString(), entry.RightsDescription());
        Assert.True(entry.IsInherited());
    }

    /// <summary>
    /// A fake node whose entries and children are fixed lists set by the test. IsMemberOf returns
    /// false, so only direct SID matches count.
    /// </summary>
    sealed class ListNode : AccessNode
    {
        readonly string name;
        public List<AccessEntry> Entries = new List<AccessEntry>();
        public AccessNode[] Children;

        public ListNode(string name, params string[] aces)
        {
            this.name = name;
            foreach (string ace in aces)
                Entries.Add(Entry(ace));
        }

        public override string Name() { return name; }
        public override AccessNode[] GetChildren(CancelToken cancel) { return Children; }
        public override bool IsContainer() { return true; }
        public override List<AccessEntry> GetAccessEntries(CancelToken cancel, AccountNameResolver resolver) { return Entries; }
        protected override bool IsMemberOf(SecurityIdentifier sidFromACE, SecurityIdentifier searchedSid) { return false; }
    }

    [Fact]
    public void CollectKeepsEntriesOfTheGivenSidsAndMarksOnlyTheAccountsOwn()
    {
        // In SDDL, BU is Users, BA is Administrators and WD is Everyone.
        ListNode node = new ListNode("node", "A;;0x1;;;BU", "A;;0x1;;;BA", "A;;0x1;;;WD");

        List<AccessNode.AccessEntry> kept = node.CollectAccessEntries(new[] { Everyone, Users }, new AccountNameResolver(), new CancelToken());

        // Kept entries follow the node's order, not the order of the SID list. Administrators is
        // dropped. Only the Everyone entry, the first SID passed, is marked.
        Assert.Equal(new[] { Users, Everyone }, kept.ConvertAll(delegate(AccessNode.AccessEntry e) { return e.Sid(); }));
        Assert.False(kept[0].IsMarked());
        Assert.True(kept[1].IsMarked());
    }

    /// <summary> A target of the given tree, which fails to open when it has none </summary>
    sealed class TreeTarget : ResourceItem
    {
        readonly string path;
        readonly AccessNode root;

        public TreeTarget(string path, AccessNode root)
        {
            this.path = path;
            this.root = root;
        }

        public override string GetPath() { return path; }
        public override string Label() { return "Tree"; }
        public override ProviderKind Kind() { return ProviderKind.rtNull; }
        public override bool RequiresPrivilege() { return false; }
        public override AccessNode OpenRoot(CancelToken cancel)
        {
            // A null root makes OpenRoot throw, which gives the scan a target that fails. Its
            // message reappears in the expected error row.
            if (root == null)
                throw new IOException("unreachable");
            return root;
        }
    }

    [Fact]
    public void ScanReportsTheRightsLeftToTheAccountAndItsGroupsUnderEachTarget()
    {
        string report = Path.GetTempFileName();
        // The expected third cell of rows that belong to the scanned account itself.
        string own = ResourceStrings.GetTextEPEntryMachineAccountNameOption();
        string authenticatedUsers = new AccountNameResolver().ResolveAccountName(new SecurityIdentifier("S-1-5-11"));
        FileSystemRights rootRights = FileSystemRights.FullControl & ~FileSystemRights.Write;
        // The mask 0x1200a9 of the AU ACEs, written as named rights.
        FileSystemRights read = FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize;
        // False comes first: it also appends, here to the empty file, and true then overwrites.
        foreach (bool scopeOnly in new[] { false, true })
        {
            // The network allow holds only rights that the deny takes away; BUILTIN\Users is not
            // one of the account's SIDs, so the closed root leaves it nothing.
            ListNode root = new ListNode("root", "A;;0x1f01ff;;;WD", "D;;0x116;;;WD", "A;;0x100116;;;NU", "A;;0x1200a9;;;AU", "A;;0x1f01ff;;;BU");
            root.Children = new[] { new ListNode("child", "A;;0x100002;;;WD", "A;ID;0x1200a9;;;AU") };
            ListNode closed = new ListNode("closed", "A;;0x1f01ff;;;BU");
            closed.Children = new[] { new ListNode("hidden", "A;;0x1f01ff;;;WD") };

            // Targets are scanned in list order: a working tree, one that fails to open, and one
            // the account has no rights to. The account scanned is Everyone.
            new LogWriter(report, scopeOnly, "Everyone", new ResourceItem[] { new TreeTarget("open", root), new TreeTarget("broken", null), new TreeTarget("closed", closed) }).WriteLog();

            List<string> rows = new List<string>();
            foreach (string line in File.ReadAllLines(report))
            {
                List<string> cells = new List<string>();
                // Only cell text without nested tags is captured. Lines with no cells are skipped.
                foreach (Match cell in Regex.Matches(line, "<td[^>]*>([^<]*)</td>"))
                    cells.Add(cell.Groups[1].Value);
                if (cells.Count > 0)
                    rows.Add(string.Join("|", cells));
            }
            List<string> expected = new List<string>();
            expected.Add("root|" + rootRights + "|" + own);
            expected.Add("root|" + read + "|" + authenticatedUsers);
            // The account's child row joins the rights left at the root with the child's own
            // WriteData ACE. Synchronize is already among them.
            expected.Add("child|" + (rootRights | FileSystemRights.WriteData) + "|" + own);
            // With scopeOnly set, the inherited Authenticated Users row under the child is left
            // out. No row ever comes from the closed target or its hidden child.
            if (!scopeOnly)
                expected.Add("child|" + read + " (inherited)|" + authenticatedUsers);
            expected.Add("for resource broken: unreachable");
            Assert.Equal(expected, rows);
        }
        File.Delete(report);
    }
}
