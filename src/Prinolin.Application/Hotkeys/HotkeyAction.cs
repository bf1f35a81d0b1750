/*
 * Names the actions a global hotkey can trigger, one per HotkeySettings property.
 */
namespace Prinolin.Application.Hotkeys;

public enum HotkeyAction
{
    PauseResume,
    ForceCorrection,
    OpenSettings,
    AddToDictionary,
    CorrectionUndo,
}
