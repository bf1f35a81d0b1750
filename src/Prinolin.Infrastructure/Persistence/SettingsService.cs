/*
 * Caches the settings after the first load and runs loads and updates one at a time behind a
 * one-slot semaphore. The first load reads the repository, falling back to a new AppSettings. It
 * then runs the legacy excluded-apps migration and built-in exclusion seeding, and saves the
 * result if either step returned a different object. An update applies the caller's function to
 * the cached settings, saves the result and caches it.
 */
using Prinolin.Infrastructure.Exclusions;

namespace Prinolin.Infrastructure.Persistence;

/// <summary>
/// Loads the settings once, folds in the legacy excluded apps and the built-in exclusions
/// (saving when that changed them), and saves every update.
/// </summary>
internal sealed class SettingsService(ISettingsRepository repository) : ISettingsService, IDisposable
{
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private AppSettings? _current;

    public async Task<AppSettings> GetAsync(CancellationToken cancellationToken = default)
    {
        await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            return await LoadAsync(cancellationToken).ConfigureAwait(false);
        }
        finally { _semaphore.Release(); }
    }

    public async Task UpdateAsync(Func<AppSettings, AppSettings> update, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(update);
        await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var updated = update(await LoadAsync(cancellationToken).ConfigureAwait(false));
            await repository.SaveAsync(updated, cancellationToken).ConfigureAwait(false);
            // The result is cached only after the save succeeds, so a failed save leaves the
            // previous settings in place.
            _current = updated;
        }
        finally { _semaphore.Release(); }
    }

    public void Dispose() => _semaphore.Dispose();

    /// <summary>
    /// Must run with the semaphore held, as both public methods do; otherwise two first loads could
    /// each migrate and save.
    /// </summary>
    private async Task<AppSettings> LoadAsync(CancellationToken cancellationToken)
    {
        if (_current is not null)
        {
            return _current;
        }

        // A missing file gives defaults, which still pass through migration and seeding.
        var loaded = await repository.LoadAsync(cancellationToken).ConfigureAwait(false) ?? new AppSettings();
        var settings = ExcludedAppsMigration.MigrateLegacyExcludedApps(loaded, out _);
        settings = BuiltinExclusionSeed.Apply(settings, out _);
        // This compares instances, not contents, so any step that returns a new object causes a
        // save, even if the values are equal.
        if (!ReferenceEquals(settings, loaded))
        {
            await repository.SaveAsync(settings, cancellationToken).ConfigureAwait(false);
        }

        return _current = settings;
    }
}
