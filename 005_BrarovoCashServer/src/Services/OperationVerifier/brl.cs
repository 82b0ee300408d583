using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// The read-only list DocumentNumberVerifier builds its status requests' fields with; no file of the first
/// commit holds it. It keeps the name its callers give it and only wraps the given items.
/// </summary>
internal sealed class brl<T> : ReadOnlyCollection<T>
{
    public brl(IList<T> items)
        : base(items)
    {
    }
}
