using System.Collections.Generic;

/// <summary>
/// Adapts a comparison method to the IComparer interface.
/// </summary>
internal sealed class ComparisonComparer<T> : IComparer<T>
{
    readonly System.Comparison<T> comparison;

    /// <summary>
    /// Each Compare call is forwarded unchanged. A null delegate fails only when Compare is first
    /// invoked.
    /// </summary>
    public ComparisonComparer(System.Comparison<T> comparison)
    {
        this.comparison = comparison;
    }

    public int Compare(T x, T y)
    {
        return comparison(x, y);
    }
}
