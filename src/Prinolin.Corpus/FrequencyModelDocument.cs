/*
 * Shape of a frequency model JSON file before FrequencyModel is built.
 */
namespace Prinolin.Corpus;

public sealed record FrequencyModelDocument(
    long TotalWordCount,
    int UniqueWords,
    IReadOnlyList<FrequencyEntry> Entries);
