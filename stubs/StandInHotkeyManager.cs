// Stand-in for the operating system's global hotkeys (on Windows, RegisterHotKey and its
// WM_HOTKEY messages). It keeps what is registered, and the program reports a key press to it
// by the combination's name, such as "Ctrl+Alt+Pause".
using Prinolin.Application.Hotkeys;
using Prinolin.Infrastructure.Hotkeys;

namespace Prinolin.Stubs;

public sealed class StandInHotkeyManager : IHotkeyManager
{
    private static readonly (HotkeyModifiers Modifier, string Name)[] ModifierNames =
        [(HotkeyModifiers.Control, "Ctrl"), (HotkeyModifiers.Alt, "Alt"), (HotkeyModifiers.Shift, "Shift"), (HotkeyModifiers.Win, "Win")];

    private readonly Dictionary<int, HotkeyDescriptor> _registered = [];

    public event EventHandler<HotkeyTriggeredEventArgs>? HotkeyTriggered;

    public void Register(HotkeyDescriptor descriptor) => _registered.Add(descriptor.Id, descriptor);

    public void Unregister(int id) => _registered.Remove(id);

    /// <summary>Presses the registered hotkey of that name; false when no hotkey of that name is registered.</summary>
    public bool Press(string combination)
    {
        var descriptor = _registered.Values.FirstOrDefault(
            d => string.Equals(NameOf(d), combination.Trim(), StringComparison.OrdinalIgnoreCase));
        if (descriptor is null)
            return false;

        HotkeyTriggered?.Invoke(this, new HotkeyTriggeredEventArgs(descriptor));
        return true;
    }

    private static string NameOf(HotkeyDescriptor descriptor) =>
        string.Join('+', ModifierNames
            .Where(m => descriptor.Modifiers.HasFlag(m.Modifier))
            .Select(m => m.Name)
            .Append(VirtualKeys.GetName(descriptor.VirtualKey)));
}
