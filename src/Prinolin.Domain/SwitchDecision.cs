namespace Prinolin.Domain;

/// <summary>
/// The outcome of deciding whether to switch layout and/or correct text
/// in response to a hotkey press.
/// Produced by ICorrectionDecisionService.
/// </summary>
public sealed record SwitchDecision
{
    /// <summary>What action should be taken.</summary>
    public SwitchDecisionType Type { get; }

    /// <summary>The detection result that drove this decision.</summary>
    public DetectionResult Detection { get; }

    /// <summary>
    /// The correction result to apply, if any.
    /// Null when Type is NoAction or SwitchOnly.
    /// </summary>
    public CorrectionResult? Correction { get; }

    public SwitchDecision(
        SwitchDecisionType type,
        DetectionResult detection,
        CorrectionResult? correction)
    {
        ArgumentNullException.ThrowIfNull(detection);
        if (type == SwitchDecisionType.SwitchAndCorrect && correction is null)
            throw new ArgumentNullException(nameof(correction),
                "Correction must be provided when Type is SwitchAndCorrect.");
        if (type != SwitchDecisionType.SwitchAndCorrect && correction is not null)
            throw new ArgumentException("Correction must be null for NoAction or SwitchOnly decisions.", nameof(correction));

        Type = type;
        Detection = detection;
        Correction = correction;
    }
}
