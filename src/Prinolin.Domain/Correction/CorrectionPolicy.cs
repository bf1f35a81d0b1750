/*
 * Turns a detection result into a proceed-or-skip decision. The empty-text, low-confidence and
 * unsupported-layout reasons are checked before the switch flag, so those reasons produce their
 * own skip message even when the flag is set.
 */
namespace Prinolin.Domain.Correction;

internal sealed class CorrectionPolicy : ICorrectionPolicy
{
    public CorrectionDecision Evaluate(DetectionResult detection, CorrectionMode mode)
    {
        if (detection.Reason == DetectionReason.EmptyText)
            return CorrectionDecision.Skip("Empty text");

        if (detection.Reason == DetectionReason.LowConfidence)
            return CorrectionDecision.Skip("Low confidence");

        if (detection.Reason == DetectionReason.UnsupportedLayout)
            return CorrectionDecision.Skip("Unsupported layout");

        // Reached only when the reason is none of the three above.
        if (!detection.ShouldSwitch)
            return CorrectionDecision.Skip("No switch needed");

        return CorrectionDecision.Proceed();
    }
}
