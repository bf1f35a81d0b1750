namespace Prinolin.Domain;

public enum SwitchDecisionType
{
    NoAction,
    SwitchOnly,
    SwitchAndCorrect
}
