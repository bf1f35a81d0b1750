/*
 * Gives each action a default global hotkey: Ctrl+Alt with Pause, O, D or Z, and Shift+Pause for
 * forced correction. Ids 1 to 5 keep each registration distinct.
 */
using Prinolin.Application.Hotkeys;
using Prinolin.Infrastructure.Hotkeys;

namespace Prinolin.Infrastructure.Persistence;

/// <summary>The global hotkey of each action, with its default combination.</summary>
public sealed record HotkeySettings
{
    /// <summary>
    /// Flags combine bitwise: Control (0x2) | Alt (0x1) gives 0x3.
    /// </summary>
    private const HotkeyModifiers CtrlAlt = HotkeyModifiers.Control | HotkeyModifiers.Alt;

    public HotkeyDescriptor PauseResume { get; init; } = new(1, CtrlAlt, VirtualKeys.Pause);

    public HotkeyDescriptor ForceCorrection { get; init; } = new(2, HotkeyModifiers.Shift, VirtualKeys.Pause);

    public HotkeyDescriptor OpenSettings { get; init; } = new(3, CtrlAlt, VirtualKeys.O);

    public HotkeyDescriptor AddToDictionary { get; init; } = new(4, CtrlAlt, VirtualKeys.D);

    public HotkeyDescriptor CorrectionUndo { get; init; } = new(5, CtrlAlt, VirtualKeys.Z);
}
