namespace Prinolin.Infrastructure.Persistence;

public interface ISettingsRepository
{
    /// <summary>The saved settings, or null when none have been saved yet.</summary>
    Task<AppSettings?> LoadAsync(CancellationToken cancellationToken = default);

    Task SaveAsync(AppSettings settings, CancellationToken cancellationToken = default);
}
