namespace Prinolin.Infrastructure.Persistence;

/// <summary>The application's settings, loaded once and saved on every change.</summary>
public interface ISettingsService
{
    Task<AppSettings> GetAsync(CancellationToken cancellationToken = default);

    Task UpdateAsync(Func<AppSettings, AppSettings> update, CancellationToken cancellationToken = default);
}
