namespace Prinolin.Domain.Decision;

using Prinolin.Domain;

/// <summary>
/// Decides, for a captured snapshot, whether to switch layout and/or correct text.
/// </summary>
public partial interface ICorrectionDecisionService
{
    /// <summary>
    /// Evaluates a captured snapshot and returns a SwitchDecision describing
    /// what action should be taken.
    /// </summary>
    SwitchDecision Analyze(TextSnapshot snapshot, Layout currentLayout);
}
