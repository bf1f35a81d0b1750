/*
 * Decides whether to switch layout and, if so, whether the text should also be rewritten. Analyze
 * picks the mode from the snapshot's selection, extracts the matching text and runs the detector
 * on it. It then passes the result to Decide, which maps the reason and confidence to SwitchOnly
 * or NoAction. When the result is SwitchOnly with both layouts known, the text is converted
 * through the registry's profile. The decision is upgraded to SwitchAndCorrect only if the
 * conversion actually changes the text.
 */
namespace Prinolin.Domain.Decision;

internal sealed class CorrectionDecisionService : ICorrectionDecisionService
{
    /// <summary>
    /// Minimum confidence for each mode: LastWord needs the most, FullText the least.
    /// </summary>
    private const double ConservativeThreshold = 0.90;
    private const double BalancedThreshold = 0.70;
    private const double AggressiveThreshold = 0.50;

    private readonly ILanguageDetector _detector;
    private readonly ILayoutRegistry _registry;

    public CorrectionDecisionService(ILanguageDetector detector, ILayoutRegistry registry)
    {
        ArgumentNullException.ThrowIfNull(detector);
        ArgumentNullException.ThrowIfNull(registry);
        _detector = detector;
        _registry = registry;
    }

    public SwitchDecision Analyze(TextSnapshot snapshot, Layout currentLayout)
    {
        ArgumentNullException.ThrowIfNull(snapshot);

        var selection = snapshot.SelectionRange;
        // An empty selection means the whole text is analyzed and corrected.
        var mode = selection.Length > 0 ? CorrectionMode.SelectionOnly : CorrectionMode.FullText;
        // Substring throws if the selection extends past the end of the text.
        var text = mode == CorrectionMode.SelectionOnly
            ? snapshot.Text.Substring(selection.Start, selection.Length)
            : snapshot.Text;

        var decision = Decide(_detector.Analyze(text, currentLayout), mode);
        var detection = decision.Detection;
        if (decision.Type != SwitchDecisionType.SwitchOnly
            || detection.DetectedSourceLayout is not { } source
            || detection.SuggestedTargetLayout is not { } target)
            return decision;

        var corrected = _registry.GetProfile(source, target).Convert(text);
        // If the conversion leaves the text unchanged, the decision stays SwitchOnly with no
        // correction attached.
        if (corrected == text)
            return decision;

        return new SwitchDecision(
            SwitchDecisionType.SwitchAndCorrect,
            detection,
            new CorrectionResult(text, corrected, source, target, mode));
    }

    public SwitchDecision Decide(DetectionResult detection, CorrectionMode mode)
    {
        ArgumentNullException.ThrowIfNull(detection);

        var decisionType = detection.Reason switch
        {
            DetectionReason.EmptyText => SwitchDecisionType.NoAction,
            DetectionReason.UnsupportedLayout => SwitchDecisionType.NoAction,
            DetectionReason.LowConfidence => mode == CorrectionMode.FullText
                && detection is { DetectedSourceLayout: not null, SuggestedTargetLayout: not null }
                ? SwitchDecisionType.SwitchOnly
                : SwitchDecisionType.NoAction,
            _ => detection.ShouldSwitch && MeetsThreshold(detection.Confidence, mode)
                ? SwitchDecisionType.SwitchOnly
                : SwitchDecisionType.NoAction,
        };

        return new SwitchDecision(decisionType, detection, correction: null);
    }

    private static bool MeetsThreshold(
        ConfidenceScore confidence,
        CorrectionMode mode) => mode switch
        {
            CorrectionMode.LastWord => confidence.Value >= ConservativeThreshold,
            CorrectionMode.SelectionOnly => confidence.Value >= BalancedThreshold,
            CorrectionMode.FullText => confidence.Value >= AggressiveThreshold,
            _ => false,
        };
}
