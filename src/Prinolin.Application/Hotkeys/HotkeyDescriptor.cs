namespace Prinolin.Application.Hotkeys;

/// <summary>A global hotkey as a hotkey manager registers it: its id, modifiers and virtual-key code.</summary>
public sealed record HotkeyDescriptor(int Id, HotkeyModifiers Modifiers, uint VirtualKey);
