/*
 * Maps configured hotkey descriptors to actions and raises Triggered when the hotkey manager
 * reports one of them. StartAsync reads settings, registers the five descriptors and then
 * subscribes to the manager. ReloadAsync drops every registration and rebuilds it from freshly
 * read settings. StopAsync unsubscribes and unregisters. A semaphore serializes these three calls,
 * while a separate lock guards the id-to-action map, which the trigger handler reads on whatever
 * thread the manager raises its event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prinolin.Application.Hotkeys;
using Prinolin.Infrastructure.Hotkeys;
using Prinolin.Infrastructure.Persistence;
using Microsoft.Extensions.Logging;

namespace Prinolin.Infrastructure.Services;

internal sealed partial class HotkeyService : IHotkeyService, IDisposable
{
    private readonly ISettingsService _settingsService;
    private readonly IHotkeyManager _hotkeyManager;
    private readonly ILogger<HotkeyService> _logger;
    /// <summary>
    /// A single permit, so no two start, reload or stop sequences can interleave their register and
    /// unregister calls.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private readonly object _actionSync = new();
    /// <summary>
    /// Keyed by descriptor Id. An entry is added only after Register succeeds, so UnregisterAll
    /// releases just the ids this service actually holds.
    /// </summary>
    private readonly Dictionary<int, HotkeyAction> _actionById = new();

    public HotkeyService(ISettingsService settingsService, IHotkeyManager hotkeyManager, ILogger<HotkeyService> logger)
    {
        _settingsService = settingsService;
        _hotkeyManager = hotkeyManager;
        _logger = logger;
    }

    public event EventHandler<HotkeyAction>? Triggered;

    public async Task StartAsync(CancellationToken cancellationToken = default)
    {
        await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var settings = await _settingsService.GetAsync(cancellationToken).ConfigureAwait(false);
            RegisterAll(settings.Hotkeys);
            // The handler is attached only after registration. Presses reported before this point
            // are not seen.
            _hotkeyManager.HotkeyTriggered += OnHotkeyTriggered;
        }
        finally { _semaphore.Release(); }
    }

    public async Task ReloadAsync(CancellationToken cancellationToken = default)
    {
        await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Unregistering comes before the settings read. If GetAsync throws or is cancelled, no
            // hotkeys stay registered until a later reload succeeds.
            UnregisterAll();
            var settings = await _settingsService.GetAsync(cancellationToken).ConfigureAwait(false);
            RegisterAll(settings.Hotkeys);
            Log.HotkeysReloaded(_logger);
        }
        finally { _semaphore.Release(); }
    }

    public async Task StopAsync(CancellationToken cancellationToken = default)
    {
        await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // Detaching first means no action is raised while ids are being torn down.
            _hotkeyManager.HotkeyTriggered -= OnHotkeyTriggered;
            UnregisterAll();
            Log.HotkeysStopped(_logger);
        }
        finally { _semaphore.Release(); }
    }

    public void Dispose() => _semaphore.Dispose();

    private void RegisterAll(HotkeySettings hotkeys)
    {
        TryRegister(hotkeys.PauseResume, HotkeyAction.PauseResume);
        TryRegister(hotkeys.ForceCorrection, HotkeyAction.ForceCorrection);
        TryRegister(hotkeys.OpenSettings, HotkeyAction.OpenSettings);
        TryRegister(hotkeys.AddToDictionary, HotkeyAction.AddToDictionary);
        TryRegister(hotkeys.CorrectionUndo, HotkeyAction.CorrectionUndo);
    }

    /// <summary>
    /// A failure for one descriptor is logged and skipped, so the remaining actions still register.
    /// Cancellation is let through. If two descriptors share an Id, the later action overwrites the
    /// earlier map entry.
    /// </summary>
    private void TryRegister(HotkeyDescriptor descriptor, HotkeyAction action)
    {
        try
        {
            _hotkeyManager.Register(descriptor);
            lock (_actionSync)
            {
                _actionById[descriptor.Id] = action;
            }

            Log.HotkeyRegistered(_logger, action, descriptor);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            Log.HotkeyRegistrationFailed(_logger, action, descriptor, ex);
        }
    }

    private void UnregisterAll()
    {
        int[] ids;
        lock (_actionSync)
        {
            // The ids are snapshotted and the map cleared under the lock, so the handler stops
            // matching them at once. The Unregister calls then run outside the lock.
            ids = _actionById.Keys.ToArray();
            _actionById.Clear();
        }

        foreach (var id in ids)
        {
            _hotkeyManager.Unregister(id);
        }
    }

    private void OnHotkeyTriggered(object? sender, HotkeyTriggeredEventArgs e)
    {
        HotkeyAction action;
        lock (_actionSync)
        {
            // Ids missing from the map, whether unregistered or never registered here, are
            // ignored.
            if (!_actionById.TryGetValue(e.Descriptor.Id, out action))
            {
                return;
            }
        }

        Log.HotkeyTriggered(_logger, action);
        // Raised after the lock is released, so subscriber work does not hold up registration
        // changes.
        Triggered?.Invoke(this, action);
    }

    private static partial class Log
    {
        [LoggerMessage(Level = LogLevel.Information, Message = "Hotkey registered: {Action} ({Descriptor}).")]
        public static partial void HotkeyRegistered(ILogger logger, HotkeyAction action, HotkeyDescriptor descriptor);

        [LoggerMessage(Level = LogLevel.Warning, Message = "Hotkey registration failed: {Action} ({Descriptor}).")]
        public static partial void HotkeyRegistrationFailed(ILogger logger, HotkeyAction action, HotkeyDescriptor descriptor, Exception ex);

        [LoggerMessage(Level = LogLevel.Debug, Message = "Hotkey triggered: {Action}.")]
        public static partial void HotkeyTriggered(ILogger logger, HotkeyAction action);

        [LoggerMessage(Level = LogLevel.Information, Message = "Hotkeys reloaded.")]
        public static partial void HotkeysReloaded(ILogger logger);

        [LoggerMessage(Level = LogLevel.Information, Message = "Hotkeys stopped.")]
        public static partial void HotkeysStopped(ILogger logger);
    }
}
