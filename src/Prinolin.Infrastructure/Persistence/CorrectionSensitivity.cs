namespace Prinolin.Infrastructure.Persistence;

/// <summary>How readily text is corrected.</summary>
public enum CorrectionSensitivity
{
    Conservative,
    Balanced,
    Aggressive,
}
