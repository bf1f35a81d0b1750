/*
 * Read-only frequency model with totals, ranked entries and lookup by word.
 */
namespace Prinolin.Corpus;

public interface IFrequencyModel
{
    long TotalWordCount { get; }
    int UniqueWords { get; }
    IReadOnlyList<FrequencyEntry> Entries { get; }

    bool TryGet(ReadOnlySpan<char> word, out FrequencyEntry entry);
}
