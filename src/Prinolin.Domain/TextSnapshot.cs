namespace Prinolin.Domain;

/// <summary>
/// An immutable point-in-time capture of text plus the user's selection state.
/// Captured before any scroll or click restoration to preserve the correct anchor point.
/// </summary>
public sealed record TextSnapshot
{
    /// <summary>Full text content at capture time.</summary>
    public string Text { get; }

    /// <summary>
    /// Selection/caret position at capture time.
    /// Start == End when there is no selection (caret only).
    /// Start &lt; End when characters are selected.
    /// Both values are within [0, Text.Length].
    /// </summary>
    public TextRange SelectionRange { get; }

    /// <summary>Wall-clock time when the text was captured.</summary>
    public DateTimeOffset CapturedAt { get; }

    private TextSnapshot(string text, TextRange selectionRange, DateTimeOffset capturedAt)
    {
        Text = text;
        SelectionRange = selectionRange;
        CapturedAt = capturedAt;
    }

    /// <summary>
    /// Creates a snapshot and validates that the selection range fits within the text.
    /// Throws InvalidTextRangeException if SelectionRange.End &gt; Text.Length.
    /// Throws ArgumentNullException if text is null.
    /// </summary>
    public static TextSnapshot Create(string text, TextRange selectionRange, DateTimeOffset capturedAt)
    {
        ArgumentNullException.ThrowIfNull(text);

        if (!selectionRange.FitsWithin(text.Length))
            throw new InvalidTextRangeException(
                $"SelectionRange [{selectionRange.Start}..{selectionRange.End}] exceeds text length {text.Length}.");

        return new TextSnapshot(text, selectionRange, capturedAt);
    }

    /// <summary>
    /// Convenience factory for the common case where no selection range is known.
    /// Uses a caret at position 0 (which always fits any non-null text).
    /// </summary>
    public static TextSnapshot FromText(string text, DateTimeOffset capturedAt)
    {
        ArgumentNullException.ThrowIfNull(text);
        return new TextSnapshot(text, new TextRange(0, 0), capturedAt);
    }
}
