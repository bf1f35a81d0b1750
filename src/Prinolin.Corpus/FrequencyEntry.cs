/*
 * One word with its count, probability, natural-log probability and 1-based rank.
 */
namespace Prinolin.Corpus;

public sealed record FrequencyEntry(string Word, long Count, double Probability, double LogProbability, int Rank);
