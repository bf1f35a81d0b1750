namespace Prinolin.Application.Hotkeys;

/// <summary>Registers the hotkeys from the settings and reports the action of each press.</summary>
public interface IHotkeyService
{
    event EventHandler<HotkeyAction>? Triggered;

    Task StartAsync(CancellationToken cancellationToken = default);

    Task ReloadAsync(CancellationToken cancellationToken = default);

    Task StopAsync(CancellationToken cancellationToken = default);
}
