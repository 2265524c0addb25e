/// <summary>
/// Kind of a report target; the number is what the stored target list keeps, so the order must
/// not change.
/// </summary>
public enum ProviderKind
{
    rtNull,
    rtFS,
    rtAD
}
