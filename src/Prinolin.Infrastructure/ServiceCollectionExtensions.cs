/*
 * Registers the infrastructure implementations of the application's settings, exclusion, journal,
 * diagnostics, word exclusion, hotkey and update contracts with the dependency injection
 * container, and returns the same collection so calls can be chained.
 */
using Prinolin.Application.Exclusions;
using Prinolin.Application.Diagnostics;
using Prinolin.Application.Hotkeys;
using Prinolin.Application.Journal;
using Prinolin.Application.Updates;
using Prinolin.Application.WordExclusions;
using Prinolin.Infrastructure.Configuration;
using Prinolin.Infrastructure.Diagnostics;
using Prinolin.Infrastructure.Exclusions;
using Prinolin.Infrastructure.Journal;
using Prinolin.Infrastructure.Persistence;
using Prinolin.Infrastructure.Services;
using Prinolin.Infrastructure.Updates;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Prinolin.Infrastructure;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddInfrastructure(this IServiceCollection services)
    {
        // A factory lambda is needed here because the repository's constructor takes the settings
        // file path as well as the logger, and the container cannot supply that path itself.
        services.AddSingleton<ISettingsRepository>(sp =>
            new JsonSettingsRepository(
                sp.GetRequiredService<ILogger<JsonSettingsRepository>>(),
                JsonSettingsRepository.DefaultSettingsPath));

        services.AddSingleton<ISettingsService, SettingsService>();

        services.AddSingleton<IApplicationExclusionStore, SettingsApplicationExclusionStore>();
        services.AddSingleton<IApplicationJournal, FileApplicationJournal>();
        services.AddSingleton<IInputDiagnosticsSnapshotWriter, InputDiagnosticsSnapshotWriter>();
        services.AddSingleton<IWordExclusionStore, WordExclusionStore>();
        services.AddSingleton<IHotkeyService, HotkeyService>();

        // Registers HttpUpdateProvider as a typed HTTP client; AddHttpClient also registers the
        // IHttpClientFactory that HttpUpdateDownloadService takes in its constructor.
        services.AddHttpClient<IUpdateProvider, HttpUpdateProvider>();
        services.AddSingleton<IUpdateDownloadService, HttpUpdateDownloadService>();
        services.AddSingleton<IUpdateInstaller, WindowsUpdateInstaller>();

        return services;
    }
}
