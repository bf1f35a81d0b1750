/*
 * Checks a frequency model: counts must be positive, probabilities in (0, 1] with matching natural
 * logs, and words and ranks unique. Each rank must equal its position plus one, entries must sort
 * by descending count then ordinal word, and the totals must match TotalWordCount and UniqueWords.
 * Every failure is thrown together.
 */
namespace Prinolin.Corpus;

public sealed class FrequencyModelValidator : IFrequencyModelValidator
{
    /// Tolerance for the [LogProbability] = ln(Probability) invariant.
    private const double LogProbabilityTolerance = 1e-9;

    public void Validate(IFrequencyModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        var failures = new List<string>();
        var seenWords = new HashSet<string>(StringComparer.Ordinal);
        var seenRanks = new HashSet<int>();
        long sum = 0;

        for (var index = 0; index < model.Entries.Count; index++)
        {
            var entry = model.Entries[index];

            sum += entry.Count;

            if (entry.Count <= 0)
                failures.Add($"'{entry.Word}': count must be > 0 but is {entry.Count}.");

            // The log check runs only for a valid probability, so an entry with a bad probability
            // gets a single message instead of a second one.
            if (!double.IsFinite(entry.Probability) || entry.Probability is <= 0 or > 1)
                failures.Add($"'{entry.Word}': probability must be a finite value in (0, 1] but is {entry.Probability}.");
            else if (!double.IsFinite(entry.LogProbability) ||
                     Math.Abs(entry.LogProbability - Math.Log(entry.Probability)) > LogProbabilityTolerance)
                failures.Add($"'{entry.Word}': log-probability {entry.LogProbability} does not equal " +
                             $"ln(probability) = {Math.Log(entry.Probability)}.");

            if (!seenWords.Add(entry.Word))
                failures.Add($"'{entry.Word}': duplicate word.");

            if (!seenRanks.Add(entry.Rank))
                failures.Add($"'{entry.Word}': duplicate rank {entry.Rank}.");

            // Example: the third entry must have Rank 3. A repeated rank is reported both here and
            // as a duplicate.
            if (entry.Rank != index + 1)
                failures.Add($"'{entry.Word}': rank {entry.Rank} is out of order (expected {index + 1}).");

            if (index > 0 && !IsOrdered(model.Entries[index - 1], entry))
                failures.Add($"'{entry.Word}': not sorted by count desc, then word ordinal.");
        }

        if (sum != model.TotalWordCount)
            failures.Add($"sum of counts ({sum}) does not equal TotalWordCount ({model.TotalWordCount}).");

        if (model.Entries.Count != model.UniqueWords)
            failures.Add($"UniqueWords ({model.UniqueWords}) does not equal the entry count ({model.Entries.Count}).");

        if (failures.Count > 0)
            throw FrequencyModelException.FromFailures("Frequency model validation failed:", failures);
    }

    /// <summary>
    /// A higher count comes first. On equal counts the word must be strictly greater by ordinal
    /// comparison, so equal adjacent words fail.
    /// </summary>
    private static bool IsOrdered(FrequencyEntry previous, FrequencyEntry current)
    {
        if (previous.Count != current.Count)
            return previous.Count > current.Count;

        return string.CompareOrdinal(previous.Word, current.Word) < 0;
    }
}
