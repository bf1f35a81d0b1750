namespace Prinolin.Domain;

/// <summary>
/// Machine-readable reason why the detector made its recommendation.
/// Used for logging and diagnostics.
/// </summary>
public enum DetectionReason
{
    /// <summary>No layout dominates — text appears correctly typed already.</summary>
    NoDominantLayout = 0,

    /// <summary>Text contains tokens from a foreign layout inconsistent with the current one.</summary>
    ForeignLayoutTokens = 1,

    /// <summary>Text matches a known word list for a different layout.</summary>
    KnownWordMatch = 2,

    /// <summary>Text was previously auto-corrected — high re-correction signal.</summary>
    AlreadyCorrected = 3,

    /// <summary>Not enough characters to make a reliable detection.</summary>
    InsufficientTextLength = 4,

    Unknown,
    LayoutMismatch,
    LowConfidence,
    UnsupportedLayout,
    EmptyText
}
