/*
 * One word pair with its corpus count and conditional probability.
 */
namespace Prinolin.Corpus;

public sealed record BigramEntry(string First, string Second, long Count, double Probability);
