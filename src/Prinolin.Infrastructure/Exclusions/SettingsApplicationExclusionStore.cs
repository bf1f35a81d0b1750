/*
 * Exposes the exclusion rules kept inside the app settings as a load/save store, reading them from
 * and writing them back through the settings service.
 */
using Prinolin.Application.Exclusions;
using Prinolin.Infrastructure.Persistence;

namespace Prinolin.Infrastructure.Exclusions;

internal sealed class SettingsApplicationExclusionStore(ISettingsService settingsService) : IApplicationExclusionStore
{
    public async Task<IReadOnlyList<ApplicationExclusionRule>> LoadAsync(CancellationToken cancellationToken = default)
    {
        var settings = await settingsService.GetAsync(cancellationToken).ConfigureAwait(false);
        return settings.ApplicationExclusionRules;
    }

    public async Task SaveAsync(IReadOnlyList<ApplicationExclusionRule> rules, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(rules);
        // Copies the caller's list so later changes to it cannot alter the settings saved here.
        var snapshot = rules.ToList();
        await settingsService.UpdateAsync(
            s => s with { ApplicationExclusionRules = snapshot },
            cancellationToken).ConfigureAwait(false);
    }
}
