/*
 * Immutable outcome of a correction check: Proceed sets ShouldCorrect, while Skip leaves it false
 * and records why.
 */
namespace Prinolin.Domain.Correction;

public readonly record struct CorrectionDecision
{
    public bool ShouldCorrect { get; private init; }
    public string? SkipReason { get; private init; }

    public static CorrectionDecision Proceed() =>
        new() { ShouldCorrect = true };

    public static CorrectionDecision Skip(string reason) =>
        new() { SkipReason = reason };
}
