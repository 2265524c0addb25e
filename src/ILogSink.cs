/// <summary>
/// Receives what a scan finds, in the order AccessScanner reports it.
/// </summary>
interface ILogSink
{
    void OnUpdateProgress(string status);
    void OnLogEPResource(ResourceItem item);
    void OnLogEPEntry(AccessNode node, AccessNode.AccessEntry entry);
    void OnLogError(string err);
    void OnLogGroupMembership(string[] groups);
}
