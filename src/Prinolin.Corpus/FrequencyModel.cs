/*
 * Wraps frequency entries with an ordinal dictionary keyed by word for lookup. TryGet turns the
 * span into a new string on every call.
 */
namespace Prinolin.Corpus;

public sealed class FrequencyModel : IFrequencyModel
{
    private readonly Dictionary<string, FrequencyEntry> byWord;

    public FrequencyModel(long totalWordCount, IReadOnlyList<FrequencyEntry> entries, int? uniqueWords = null)
    {
        ArgumentNullException.ThrowIfNull(entries);

        TotalWordCount = totalWordCount;
        Entries = entries;
        UniqueWords = uniqueWords ?? entries.Count;

        byWord = new Dictionary<string, FrequencyEntry>(entries.Count, StringComparer.Ordinal);
        // Indexer assignment lets a later duplicate word replace an earlier one instead of
        // throwing.
        foreach (var entry in entries)
            byWord[entry.Word] = entry;
    }

    public long TotalWordCount { get; }
    public int UniqueWords { get; }
    public IReadOnlyList<FrequencyEntry> Entries { get; }

    public bool TryGet(ReadOnlySpan<char> word, out FrequencyEntry entry) =>
        byWord.TryGetValue(word.ToString(), out entry!);
}
