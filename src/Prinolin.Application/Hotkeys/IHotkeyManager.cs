namespace Prinolin.Application.Hotkeys;

/// <summary>Binds global hotkeys with the operating system and reports their presses.</summary>
public interface IHotkeyManager
{
    event EventHandler<HotkeyTriggeredEventArgs>? HotkeyTriggered;

    void Register(HotkeyDescriptor descriptor);

    void Unregister(int id);
}
