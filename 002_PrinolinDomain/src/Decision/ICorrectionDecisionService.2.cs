namespace Prinolin.Domain.Decision;

public interface ICorrectionDecisionService
{
    SwitchDecision Decide(DetectionResult detection, CorrectionMode mode);
}
