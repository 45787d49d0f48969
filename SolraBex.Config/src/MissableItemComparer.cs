using System.Collections;
using System.Collections.Generic;
using Renmerix.Controls;


/// <summary>
/// Compares MissableItems for equality like their Value properties.
/// </summary>
internal sealed class MissableItemComparer : IEqualityComparer<MissableItem>
{
    private readonly IEqualityComparer? _comparer;

    /// <summary>
    /// Initializes a new instance of the <see cref="MissableItemComparer"/> class.
    /// </summary>
    public MissableItemComparer()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MissableItemComparer"/> class.
    /// </summary>
    /// <param name="comparer">
    /// The comparer for the Value properties.
    /// </param>
    public MissableItemComparer(IEqualityComparer? comparer)
    {
        _comparer = comparer;
    }

    /// <summary>
    /// Determines whether the specified MissableItems are equal.
    /// </summary>
    public bool Equals(MissableItem? x, MissableItem? y)
    {
        // A null on either side compares as unequal, even when both are null.
        if (x is null || y is null)
            return false;

        // The supplied comparer is used when present; otherwise the Value's own Equals decides.
        return _comparer?.Equals(x.Value, y.Value) ?? x.Value.Equals(y.Value);
    }

    /// <summary>
    /// Returns a hash code for the specified MissableItem.
    /// </summary>
    public int GetHashCode(MissableItem obj)
    {
        // The hash comes from the Value, through the supplied comparer when present, so equal items
        // hash alike in hashed collections.
        return obj.Value is null ? 0 : _comparer?.GetHashCode(obj.Value) ?? obj.Value.GetHashCode();
    }
}
