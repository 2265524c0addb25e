/// <summary>
/// One target of a report: a folder or a directory container.
/// </summary>
public abstract class ResourceItem
{
    /// <summary> The path of the target as the user entered it </summary>
    public abstract string GetPath();
    /// <summary> The type name shown in the list and the report </summary>
    public abstract string Label();
    public abstract ProviderKind Kind();
    public abstract bool RequiresPrivilege();
    public abstract AccessNode OpenRoot(CancelToken cancel);
}
