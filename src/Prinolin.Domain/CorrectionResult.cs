namespace Prinolin.Domain;

/// <summary>
/// Immutable result of a text correction operation.
/// OriginalText is always preserved — no destructive edits.
/// </summary>
public sealed record CorrectionResult
{
    public string OriginalText { get; }
    public string CorrectedText { get; }
    public Layout SourceLayout { get; }
    public Layout TargetLayout { get; }
    public CorrectionMode Mode { get; }

    /// <summary>True when the corrected text differs from the original.</summary>
    public bool HasChanges => OriginalText != CorrectedText;

    public CorrectionResult(
        string originalText,
        string correctedText,
        Layout sourceLayout,
        Layout targetLayout,
        CorrectionMode mode)
    {
        ArgumentNullException.ThrowIfNull(originalText);
        ArgumentNullException.ThrowIfNull(correctedText);
        OriginalText = originalText;
        CorrectedText = correctedText;
        SourceLayout = sourceLayout;
        TargetLayout = targetLayout;
        Mode = mode;
    }
}
