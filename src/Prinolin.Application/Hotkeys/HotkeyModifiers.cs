namespace Prinolin.Application.Hotkeys;

/// <summary>Modifier keys of a global hotkey, with the values Windows' RegisterHotKey takes.</summary>
[Flags]
public enum HotkeyModifiers
{
    None = 0,
    Alt = 0x1,
    Control = 0x2,
    Shift = 0x4,
    Win = 0x8,
}
