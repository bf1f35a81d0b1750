namespace Prinolin.Domain;

/// <summary>
/// Analyses text to determine if it was typed in the wrong keyboard layout.
/// UI, Application, and SwitchPolicy must never depend on the specific implementation.
/// </summary>
public partial interface ILanguageDetector
{
    /// <summary>
    /// Analyses the given text against current layout context and returns a
    /// detection result. This is a pure function — it does not trigger any
    /// side effects or modify state.
    /// </summary>
    /// <param name="text">The text to analyse. Must not be null or empty.</param>
    /// <param name="currentLayout">The layout currently active.</param>
    /// <returns>A <see cref="DetectionResult"/> describing the recommendation.</returns>
    DetectionResult Analyze(string text, Layout currentLayout);
}
