/*
 * Names the Windows virtual-key codes that the hotkey UI handles and turns a code into a short
 * label. GetName renders letters and digits as their character, function keys as F plus their
 * number, a set of named keys by label, and any other code in hexadecimal.
 */
namespace Prinolin.Infrastructure.Hotkeys;

/// <summary>
/// Windows virtual-key codes used by hotkey UI.
/// </summary>
public static class VirtualKeys
{
    public const uint Back = 0x08;
    public const uint Tab = 0x09;
    public const uint Return = 0x0D;
    public const uint Pause = 0x13;
    public const uint Escape = 0x1B;
    public const uint Space = 0x20;
    public const uint PageUp = 0x21;
    public const uint PageDown = 0x22;
    public const uint End = 0x23;
    public const uint Home = 0x24;
    public const uint Insert = 0x2D;
    public const uint Delete = 0x2E;

    /// <summary>
    /// Digit codes equal the ASCII codes of '0' to '9', which lets GetName cast them straight to
    /// char.
    /// </summary>
    public const uint D0 = 0x30;
    public const uint D1 = 0x31;
    public const uint D2 = 0x32;
    public const uint D3 = 0x33;
    public const uint D4 = 0x34;
    public const uint D5 = 0x35;
    public const uint D6 = 0x36;
    public const uint D7 = 0x37;
    public const uint D8 = 0x38;
    public const uint D9 = 0x39;

    /// <summary>
    /// Letter codes equal the ASCII codes of uppercase 'A' to 'Z'.
    /// </summary>
    public const uint A = 0x41;
    public const uint B = 0x42;
    public const uint C = 0x43;
    public const uint D = 0x44;
    public const uint E = 0x45;
    public const uint F = 0x46;
    public const uint G = 0x47;
    public const uint H = 0x48;
    public const uint I = 0x49;
    public const uint J = 0x4A;
    public const uint K = 0x4B;
    public const uint L = 0x4C;
    public const uint M = 0x4D;
    public const uint N = 0x4E;
    public const uint O = 0x4F;
    public const uint P = 0x50;
    public const uint Q = 0x51;
    public const uint R = 0x52;
    public const uint S = 0x53;
    public const uint T = 0x54;
    public const uint U = 0x55;
    public const uint V = 0x56;
    public const uint W = 0x57;
    public const uint X = 0x58;
    public const uint Y = 0x59;
    public const uint Z = 0x5A;

    /// <summary>
    /// F1 to F24 are consecutive, which GetName relies on to compute the number.
    /// </summary>
    public const uint F1 = 0x70;
    public const uint F2 = 0x71;
    public const uint F3 = 0x72;
    public const uint F4 = 0x73;
    public const uint F5 = 0x74;
    public const uint F6 = 0x75;
    public const uint F7 = 0x76;
    public const uint F8 = 0x77;
    public const uint F9 = 0x78;
    public const uint F10 = 0x79;
    public const uint F11 = 0x7A;
    public const uint F12 = 0x7B;
    public const uint F13 = 0x7C;
    public const uint F14 = 0x7D;
    public const uint F15 = 0x7E;
    public const uint F16 = 0x7F;
    public const uint F17 = 0x80;
    public const uint F18 = 0x81;
    public const uint F19 = 0x82;
    public const uint F20 = 0x83;
    public const uint F21 = 0x84;
    public const uint F22 = 0x85;
    public const uint F23 = 0x86;
    public const uint F24 = 0x87;

    /// <summary>
    /// No named constant falls inside the range arms, so arm order does not change results.
    /// Examples: 0x41 gives "A", and 0x7B gives 0x7B - 0x70 + 1 = 12, so "F12". An unlisted code
    /// such as 0xA0 gives "0xA0", and X2 pads to at least two digits, so 0x5 gives "0x05". Return
    /// has no arm, so 0x0D shows as "0x0D".
    /// </summary>
    public static string GetName(uint vk) => vk switch
    {
        >= A and <= Z => ((char)vk).ToString(),
        >= D0 and <= D9 => ((char)vk).ToString(),
        >= F1 and <= F24 => $"F{vk - F1 + 1}",
        Back => "Backspace",
        Tab => "Tab",
        Pause => "Pause",
        Escape => "Esc",
        Space => "Space",
        PageUp => "PgUp",
        PageDown => "PgDn",
        End => "End",
        Home => "Home",
        Insert => "Insert",
        Delete => "Delete",
        _ => $"0x{vk:X2}",
    };
}
