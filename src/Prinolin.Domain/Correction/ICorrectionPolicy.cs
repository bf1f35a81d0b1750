/*
 * Contract that turns a detection result and correction mode into a correction decision.
 */
namespace Prinolin.Domain.Correction;

public interface ICorrectionPolicy
{
    CorrectionDecision Evaluate(DetectionResult detection, CorrectionMode mode);
}
