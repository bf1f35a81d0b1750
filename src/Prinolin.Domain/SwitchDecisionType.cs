namespace Prinolin.Domain;

/// <summary>
/// The action the domain logic decided to take in response to a hotkey press.
/// </summary>
public enum SwitchDecisionType
{
    /// <summary>
    /// Neither switch nor correction. The text appears correctly typed already,
    /// and detection returned NoDominantLayout with ShouldSwitch false.
    /// </summary>
    NoAction = 0,

    /// <summary>
    /// Switch the keyboard layout only — do not apply text correction.
    /// Applies when the detector recommends a switch but the text after
    /// correction is unchanged (e.g., text contains no remappable tokens),
    /// or when deterministic logic wants to switch without re-typing.
    /// </summary>
    SwitchOnly = 1,

    /// <summary>
    /// Both switch the layout AND apply text correction.
    /// </summary>
    SwitchAndCorrect = 2,
}
