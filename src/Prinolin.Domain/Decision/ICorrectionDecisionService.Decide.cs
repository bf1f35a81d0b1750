/*
 * Decision service step that maps a detection and mode to a switch decision.
 */
namespace Prinolin.Domain.Decision;

public partial interface ICorrectionDecisionService
{
    SwitchDecision Decide(DetectionResult detection, CorrectionMode mode);
}
