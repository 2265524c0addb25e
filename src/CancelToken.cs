#pragma warning disable 649
public sealed partial class CancelToken
{
    /// <summary>
    /// Volatile so that a flag set from the UI thread is seen by the scanning thread without any
    /// locking.
    /// </summary>
    private volatile bool cancelled;

    public void SetCancelled(bool value)
    {
        cancelled = value;
    }

    public void ThrowIfCancelled()
    {
        // Callers are expected to poll this between units of work; cancellation takes effect only
        // at those points.
        if (cancelled) throw new CancellationException();
    }

    /// <summary>
    /// Thrown by ThrowIfCancelled once the flag is set.
    /// </summary>
    public sealed class CancellationException : System.Exception
    {
    }
}
#pragma warning restore 649
