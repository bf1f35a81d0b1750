using Prinolin.Domain.Common;

namespace Prinolin.Domain.Decision;

internal sealed class CorrectionDecisionService : ICorrectionDecisionService
{
    private const double ConservativeThreshold = 0.90;
    private const double BalancedThreshold = 0.70;
    private const double AggressiveThreshold = 0.50;

    public SwitchDecision Decide(DetectionResult detection, CorrectionMode mode)
    {
        ArgumentNullException.ThrowIfNull(detection);

        var decisionType = detection.Reason switch
        {
            DetectionReason.EmptyText => SwitchDecisionType.NoAction,
            DetectionReason.UnsupportedLayout => SwitchDecisionType.NoAction,
            DetectionReason.LowConfidence => mode == CorrectionMode.FullText
                ? SwitchDecisionType.Switch
                : SwitchDecisionType.NoAction,
            _ => MeetsThreshold(detection.Confidence, mode)
                ? SwitchDecisionType.Switch
                : SwitchDecisionType.NoAction,
        };

        return new SwitchDecision(decisionType, detection, CorrectionResult: null);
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
