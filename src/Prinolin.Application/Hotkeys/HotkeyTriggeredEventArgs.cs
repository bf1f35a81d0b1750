/*
 * Carries the descriptor of the pressed hotkey in a HotkeyTriggered event.
 */
namespace Prinolin.Application.Hotkeys;

public sealed class HotkeyTriggeredEventArgs(HotkeyDescriptor descriptor) : EventArgs
{
    public HotkeyDescriptor Descriptor { get; } = descriptor;
}
