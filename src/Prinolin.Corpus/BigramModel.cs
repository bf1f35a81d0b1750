/*
 * Keeps bigram entries in a private array plus a group index of distinct First values with start
 * offsets. TryGet binary-searches that index and returns a group as a span over the array without
 * copying. The index assumes that entries sharing a First sit next to each other and that groups
 * run in ordinal order. BigramModelValidator checks this; the constructor does not.
 */
namespace Prinolin.Corpus;

public sealed class BigramModel : IBigramModel
{
    private readonly BigramEntry[] entries;

    // Distinct 'First' values in ordinal order; offsets[i] is the start index of the group for
    // firsts[i] in [entries] and offsets[^1] is the total entry count.
    private readonly string[] firsts;
    private readonly int[] offsets;

    public BigramModel(long totalBigrams, IReadOnlyList<BigramEntry> entries, int? uniqueBigrams = null)
    {
        ArgumentNullException.ThrowIfNull(entries);

        TotalBigrams = totalBigrams;
        Entries = entries;
        UniqueBigrams = uniqueBigrams ?? entries.Count;

        // The private copy means spans from TryGet stay the same if the caller later changes its
        // list, while Entries still returns the caller's list.
        var owned = new BigramEntry[entries.Count];
        for (var i = 0; i < entries.Count; i++)
            owned[i] = entries[i];

        this.entries = owned;

        (firsts, offsets) = BuildGroupIndex(owned);
    }

    public long TotalBigrams { get; }
    public int UniqueBigrams { get; }
    public IReadOnlyList<BigramEntry> Entries { get; }

    public bool TryGet(string first, out ReadOnlySpan<BigramEntry> entries)
    {
        ArgumentNullException.ThrowIfNull(first);

        // BinarySearch relies on firsts being in ordinal order, the same comparer used to build
        // the groups.
        var position = Array.BinarySearch(firsts, first, StringComparer.Ordinal);

        if (position < 0)
        {
            entries = ReadOnlySpan<BigramEntry>.Empty;
            return false;
        }

        // Example: offsets [0, 2, 5] and position 1 give the span starting at 2 with length 5 - 2
        // = 3.
        entries = this.entries.AsSpan(offsets[position], offsets[position + 1] - offsets[position]);
        return true;
    }

    /// <summary>
    /// Scans runs of equal First. Firsts a, a, b give firsts [a, b] and offsets [0, 2, 3]. An empty
    /// array gives no firsts and offsets [0], so every lookup misses.
    /// </summary>
    private static (string[] Firsts, int[] Offsets) BuildGroupIndex(BigramEntry[] entries)
    {
        var firsts = new List<string>();
        var offsets = new List<int>();
        var index = 0;

        while (index < entries.Length)
        {
            var current = entries[index].First;

            firsts.Add(current);
            offsets.Add(index);
            index++;

            while (index < entries.Length && string.Equals(entries[index].First, current, StringComparison.Ordinal))
                index++;
        }

        offsets.Add(entries.Length);

        return (firsts.ToArray(), offsets.ToArray());
    }
}
