/*
 * Tests the corpus readers and validators for word-frequency and bigram models, using files in a
 * temporary folder. One test reads and validates small valid models and checks their lookups.
 * Another checks the exception messages for missing and malformed files. Two theories pass in
 * hand-built models that each break one rule and check the validator's message prefix and the
 * named failure.
 */
using Prinolin.Corpus;

namespace Prinolin.Tests;

public sealed class CorpusTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own folder, and Dispose removes
    /// it with its contents.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("prinolin-corpus-").FullName;

    public void Dispose() => Directory.Delete(_folder, recursive: true);

    private string Write(string name, string json)
    {
        var path = Path.Combine(_folder, name);
        File.WriteAllText(path, json);
        return path;
    }

    /// <summary>
    /// Sets logProbability to ln(probability), so rows built with it pass the log check; for
    /// example, probability 0.5 gives about -0.693.
    /// </summary>
    private static FrequencyEntry Word(string word, long count, double probability, int rank) =>
        new(word, count, probability, Math.Log(probability), rank);

    [Fact]
    public void ReadValidateAndLookUp_FrequencyAndBigramModels()
    {
        // Counts 3 and 1 sum to totalWordCount 4, with probabilities 3/4 and 1/4 and ranks by
        // descending count. The log values come from Math.Log, so they agree with the validator's
        // ln check.
        var frequencyPath = Write("words.json", $$"""
            {"totalWordCount": 4, "uniqueWords": 2, "entries": [
              {"word": "привет", "count": 3, "probability": 0.75, "logProbability": {{Math.Log(0.75)}}, "rank": 1},
              {"word": "мир", "count": 1, "probability": 0.25, "logProbability": {{Math.Log(0.25)}}, "rank": 2}]}
            """);
        // Both entries start with привет and are sorted by second word. Each probability is its
        // count over the 4 bigrams starting with привет: 1/4 and 3/4.
        var bigramPath = Write("bigrams.json", """
            {"totalBigrams": 4, "uniqueBigrams": 2, "entries": [
              {"first": "привет", "second": "всем", "count": 1, "probability": 0.25},
              {"first": "привет", "second": "мир", "count": 3, "probability": 0.75}]}
            """);

        var words = new FrequencyModelReader().Read(frequencyPath);
        var bigrams = new BigramModelReader().Read(bigramPath);
        // Neither validator throws on these consistent models.
        new FrequencyModelValidator().Validate(words);
        new BigramModelValidator().Validate(bigrams);

        Assert.True(words.TryGet("мир", out var entry));
        Assert.Equal(2, entry.Rank);
        Assert.False(words.TryGet("пока", out _));
        Assert.True(bigrams.TryGet("привет", out var followers));
        // The followers of a first word come back in stored order, всем before мир.
        Assert.Equal(["всем", "мир"], followers.ToArray().Select(b => b.Second));
        // мир appears only as a second word, so no followers are found for it.
        Assert.False(bigrams.TryGet("мир", out _));
    }

    [Fact]
    public void Readers_MissingFileOrInvalidJson_ThrowTheirException()
    {
        var missing = Path.Combine(_folder, "missing.json");
        var broken = Write("broken.json", "{ not json");

        // Each reader wraps both failures in its own exception type, with a message naming the
        // cause.
        Assert.Contains("not found", Assert.Throws<FrequencyModelException>(() => new FrequencyModelReader().Read(missing)).Message);
        Assert.Contains("not valid JSON", Assert.Throws<FrequencyModelException>(() => new FrequencyModelReader().Read(broken)).Message);
        Assert.Contains("not found", Assert.Throws<BigramModelException>(() => new BigramModelReader().Read(missing)).Message);
        Assert.Contains("not valid JSON", Assert.Throws<BigramModelException>(() => new BigramModelReader().Read(broken)).Message);
    }

    /// <summary>
    /// Each row breaks one rule. Total 2 with count 1 fails the sum check, and logProbability -1
    /// differs from ln(1) = 0. A lone rank 2 breaks ranks starting at 1. Counts tie at 2, yet b
    /// before a is reported as unsorted, so tied words must follow in a-before-b order.
    /// </summary>
    public static TheoryData<long, FrequencyEntry[], string> BrokenFrequencyModels => new()
    {
        { 0, [Word("a", 0, 1, 1)], "count must be > 0" },
        { 2, [Word("a", 1, 1, 1)], "does not equal TotalWordCount" },
        { 2, [new("a", 2, 1.5, 0, 1)], "probability must be a finite value" },
        { 2, [new("a", 2, 1, -1, 1)], "does not equal ln(probability)" },
        { 4, [Word("a", 2, 0.5, 1), Word("a", 2, 0.5, 2)], "duplicate word" },
        { 4, [Word("a", 2, 0.5, 1), Word("b", 2, 0.5, 1)], "duplicate rank 1" },
        { 2, [Word("a", 2, 1, 2)], "out of order (expected 1)" },
        { 4, [Word("b", 2, 0.5, 1), Word("a", 2, 0.5, 2)], "not sorted by count desc" },
    };

    [Theory]
    [MemberData(nameof(BrokenFrequencyModels))]
    public void FrequencyValidator_ReportsEachBrokenRule(long total, FrequencyEntry[] entries, string failure)
    {
        // The validator builds a FrequencyModel straight from the row, without going through the
        // reader.
        var exception = Assert.Throws<FrequencyModelException>(
            () => new FrequencyModelValidator().Validate(new FrequencyModel(total, entries)));

        // Checks the shared prefix and that the message names the broken rule.
        Assert.StartsWith("Frequency model validation failed:", exception.Message);
        Assert.Contains(failure, exception.Message);
    }

    /// <summary>
    /// Each row breaks one rule. Probability 0 with count 1 is rejected, and b,a ahead of a,b
    /// breaks the First-then-Second order. In the last row, a→b has count 1 out of 1 + 3 = 4
    /// bigrams starting with a, so 0.5 fails against 1/4.
    /// </summary>
    public static TheoryData<long, BigramEntry[], string> BrokenBigramModels => new()
    {
        { 0, [new("a", "b", 0, 1)], "count must be > 0" },
        { 2, [new("a", "b", 1, 1)], "does not equal TotalBigrams" },
        { 1, [new("a", "b", 1, 0)], "probability must be a finite value" },
        { 2, [new("a", "b", 1, 1), new("a", "b", 1, 1)], "duplicate bigram" },
        { 2, [new("b", "a", 1, 1), new("a", "b", 1, 1)], "not sorted by First then Second" },
        { 4, [new("a", "b", 1, 0.5), new("a", "c", 3, 0.5)], "does not equal conditional 1/4" },
    };

    [Theory]
    [MemberData(nameof(BrokenBigramModels))]
    public void BigramValidator_ReportsEachBrokenRule(long total, BigramEntry[] entries, string failure)
    {
        // The model is built from the row and validated directly, without the reader.
        var exception = Assert.Throws<BigramModelException>(
            () => new BigramModelValidator().Validate(new BigramModel(total, entries)));

        Assert.StartsWith("Bigram model validation failed:", exception.Message);
        Assert.Contains(failure, exception.Message);
    }
}
