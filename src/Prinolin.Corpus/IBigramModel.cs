/*
 * Read-only bigram model with totals, entries and lookup of the group for a first word.
 */
namespace Prinolin.Corpus;

public interface IBigramModel
{
    long TotalBigrams { get; }
    int UniqueBigrams { get; }
    IReadOnlyList<BigramEntry> Entries { get; }

    bool TryGet(string first, out ReadOnlySpan<BigramEntry> entries);
}
