namespace Prinolin.Domain;

/// <summary>
/// A value in [0.0, 1.0] representing detection confidence.
/// Readonly record struct — a value type.
/// </summary>
public readonly record struct ConfidenceScore
{
    public static ConfidenceScore Zero { get; } = new(0.0);
    public static ConfidenceScore One { get; } = new(1.0);

    public double Value { get; }

    private ConfidenceScore(double value) => Value = value;

    public static ConfidenceScore From(double value)
    {
        if (value is < 0.0 or > 1.0)
            throw new ArgumentOutOfRangeException(nameof(value), value, "ConfidenceScore must be in [0.0, 1.0].");
        return new ConfidenceScore(value);
    }
}
