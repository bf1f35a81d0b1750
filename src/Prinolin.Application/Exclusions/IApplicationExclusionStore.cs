/*
 * Loads and saves the whole list of application exclusion rules as one unit.
 */
namespace Prinolin.Application.Exclusions;

public interface IApplicationExclusionStore
{
    Task<IReadOnlyList<ApplicationExclusionRule>> LoadAsync(CancellationToken cancellationToken = default);

    Task SaveAsync(IReadOnlyList<ApplicationExclusionRule> rules, CancellationToken cancellationToken = default);
}
