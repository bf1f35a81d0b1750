namespace Prinolin.Corpus;

public sealed class FrequencyModel : IFrequencyModel
{
    private readonly Dictionary<string, FrequencyEntry> byWord;

    public FrequencyModel(long totalWordCount, IReadOnlyList<FrequencyEntry> entries)
    {
        ArgumentNullException.ThrowIfNull(entries);

        TotalWordCount = totalWordCount;
        Entries = entries;

        byWord = new Dictionary<string, FrequencyEntry>(entries.Count, StringComparer.Ordinal);
        foreach (var entry in entries)
            byWord[entry.Word] = entry;
    }

    public long TotalWordCount { get; }
    public int UniqueWords => Entries.Count;
    public IReadOnlyList<FrequencyEntry> Entries { get; }

    public bool TryGet(ReadOnlySpan<char> word, out FrequencyEntry entry) =>
        byWord.TryGetValue(word.ToString(), out entry!);
}
