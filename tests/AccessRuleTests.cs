using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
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
        AuthorizationRule rule = security.GetAccessRules(true, true, typeof(SecurityIdentifier))[0];
        Type node = typeof(FileSystemTarget).GetNestedType("FolderNode", BindingFlags.NonPublic);
        return (AccessNode.AccessEntry)Activator.CreateInstance(node.GetNestedType("FileSystemAccessEntry", BindingFlags.NonPublic), rule, new AccountNameResolver());
    }

    [Fact]
    public void DenyClearsItsRightsFromAnAllowUntilNoneAreLeft()
    {
        AccessNode.AccessEntry allow = Entry("A;;0x1f01ff;;;WD");
        allow.MergeFrom(Entry("D;;0x116;;;WD"));
        Assert.Equal((FileSystemRights.FullControl & ~FileSystemRights.Write).ToString(), allow.RightsDescription());
        Assert.False(allow.IsEmpty());

        allow.MergeFrom(Entry("D;;0x1f01ff;;;WD"));
        Assert.True(allow.IsEmpty());
    }

    [Fact]
    public void CombineAddsTheRootRightsOfTheSameTypeAndKeepsInheritance()
    {
        AccessNode.AccessEntry entry = Entry("A;ID;0x1;;;WD");
        entry.Combine(Entry("D;;0x116;;;WD"));
        Assert.Equal(FileSystemRights.ReadData.ToString(), entry.RightsDescription());

        entry.Combine(Entry("A;;0x116;;;WD"));
        Assert.Equal((FileSystemRights.ReadData | FileSystemRights.Write).ToString(), entry.RightsDescription());
        Assert.True(entry.IsInherited());
    }

    sealed class ListNode : AccessNode
    {
        public List<AccessEntry> Entries = new List<AccessEntry>();

        public override string Name() { return "node"; }
        public override AccessNode[] GetChildren(CancelToken cancel) { return null; }
        public override bool IsContainer() { return true; }
        public override List<AccessEntry> GetAccessEntries(CancelToken cancel, AccountNameResolver resolver) { return Entries; }
        protected override bool IsMemberOf(SecurityIdentifier sidFromACE, SecurityIdentifier research) { return false; }
    }

    [Fact]
    public void CollectKeepsEntriesOfTheGivenSidsAndMarksOnlyTheAccountsOwn()
    {
        ListNode node = new ListNode();
        node.Entries.Add(Entry("A;;0x1;;;BU"));
        node.Entries.Add(Entry("A;;0x1;;;BA"));
        node.Entries.Add(Entry("A;;0x1;;;WD"));

        List<AccessNode.AccessEntry> kept = node.CollectAccessEntries(new[] { Everyone, Users }, new AccountNameResolver(), new CancelToken());

        Assert.Equal(new[] { Users, Everyone }, kept.ConvertAll(delegate(AccessNode.AccessEntry e) { return e.Sid(); }));
        Assert.False(kept[0].IsMarked());
        Assert.True(kept[1].IsMarked());
    }
}
