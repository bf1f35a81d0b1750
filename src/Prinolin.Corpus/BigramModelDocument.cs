/*
 * Shape of a bigram model JSON file before BigramModel is built.
 */
namespace Prinolin.Corpus;

public sealed record BigramModelDocument(
    long TotalBigrams,
    int UniqueBigrams,
    IReadOnlyList<BigramEntry> Entries);
