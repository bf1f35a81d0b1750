/*
 * Checks a bigram model: counts must be positive, and each probability must be in (0, 1] and equal
 * Count over its First group's total. Pairs must be unique and in strict ordinal order by First,
 * then Second. The sum of counts must equal TotalBigrams and the entry count must equal
 * UniqueBigrams. Every failure is collected and thrown together in one BigramModelException.
 */
namespace Prinolin.Corpus;

public sealed class BigramModelValidator : IBigramModelValidator
{
    /// Tolerance for the [Probability] = Count / Σ Count(First …) invariant.
    private const double ProbabilityTolerance = 1e-9;

    public void Validate(IBigramModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        var failures = new List<string>();
        var seen = new HashSet<(string First, string Second)>();
        // Group totals are built in the first pass so the second pass can compare each probability
        // with the full group sum.
        var groupTotals = new Dictionary<string, long>(StringComparer.Ordinal);
        long sum = 0;

        for (var index = 0; index < model.Entries.Count; index++)
        {
            var entry = model.Entries[index];

            sum += entry.Count;
            groupTotals[entry.First] = groupTotals.GetValueOrDefault(entry.First) + entry.Count;

            if (entry.Count <= 0)
                failures.Add($"('{entry.First}', '{entry.Second}'): count must be > 0 but is {entry.Count}.");

            if (!double.IsFinite(entry.Probability) || entry.Probability is <= 0 or > 1)
                failures.Add($"('{entry.First}', '{entry.Second}'): probability must be a finite value in (0, 1] but is {entry.Probability}.");

            if (!seen.Add((entry.First, entry.Second)))
                failures.Add($"('{entry.First}', '{entry.Second}'): duplicate bigram.");

            // Since the comparison on Second is strict, equal adjacent pairs fail here as well as
            // in the duplicate check.
            if (index > 0 && !IsOrdered(model.Entries[index - 1], entry))
                failures.Add($"('{entry.First}', '{entry.Second}'): not sorted by First then Second ordinal.");
        }

        // Probability must be the conditional Count / Σ Count(First …).
        foreach (var entry in model.Entries)
        {
            var conditional = groupTotals[entry.First];
            // Example: counts 3 and 1 under First "a" give a total of 4, so the expected
            // probabilities are 0.75 and 0.25. The zero guard matters only when a group's counts
            // sum to zero.
            var expected = conditional == 0 ? 0 : (double)entry.Count / conditional;

            // The negated <= makes a NaN probability fail too.
            if (!(Math.Abs(entry.Probability - expected) <= ProbabilityTolerance))
                failures.Add($"('{entry.First}', '{entry.Second}'): probability {entry.Probability} does not equal " +
                             $"conditional {entry.Count}/{conditional} = {expected}.");
        }

        if (sum != model.TotalBigrams)
            failures.Add($"sum of counts ({sum}) does not equal TotalBigrams ({model.TotalBigrams}).");

        if (model.Entries.Count != model.UniqueBigrams)
            failures.Add($"UniqueBigrams ({model.UniqueBigrams}) does not equal the entry count ({model.Entries.Count}).");

        if (failures.Count > 0)
            throw BigramModelException.FromFailures("Bigram model validation failed:", failures);
    }

    /// <summary>
    /// True only when current sorts strictly after previous, by First and then by Second, both
    /// ordinal.
    /// </summary>
    private static bool IsOrdered(BigramEntry previous, BigramEntry current)
    {
        var firstComparison = string.CompareOrdinal(previous.First, current.First);

        if (firstComparison != 0)
            return firstComparison < 0;

        return string.CompareOrdinal(previous.Second, current.Second) < 0;
    }
}
