namespace Prinolin.Domain;

/// <summary>
/// The outcome of analysing a piece of text to determine if a layout switch is warranted.
/// Immutable: once created it cannot be changed.
/// </summary>
public sealed record DetectionResult
{
    /// <summary>Whether the detector recommends switching to a different layout.</summary>
    public bool ShouldSwitch { get; }

    /// <summary>How confident the detector is in this recommendation (0.0–1.0).</summary>
    public ConfidenceScore Confidence { get; }

    /// <summary>
    /// The layout the text appears to be intended for based on the analysis.
    /// Only meaningful when ShouldSwitch is true.
    /// </summary>
    public Layout? DetectedSourceLayout { get; }

    /// <summary>
    /// The layout the text should be corrected to.
    /// Only meaningful when ShouldSwitch is true.
    /// </summary>
    public Layout? SuggestedTargetLayout { get; }

    /// <summary>Machine-readable reason for the detection result (for diagnostics/logging).</summary>
    public DetectionReason Reason { get; }

    public DetectionResult(
        bool shouldSwitch,
        ConfidenceScore confidence,
        Layout? detectedSourceLayout,
        Layout? suggestedTargetLayout,
        DetectionReason reason)
    {
        if (shouldSwitch)
        {
            ArgumentNullException.ThrowIfNull(detectedSourceLayout);
            ArgumentNullException.ThrowIfNull(suggestedTargetLayout);
        }

        ShouldSwitch = shouldSwitch;
        Confidence = confidence;
        DetectedSourceLayout = detectedSourceLayout;
        SuggestedTargetLayout = suggestedTargetLayout;
        Reason = reason;
    }
}
