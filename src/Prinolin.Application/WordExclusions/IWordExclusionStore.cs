/*
 * Loads and saves the whole list of word exclusion rules together.
 */
namespace Prinolin.Application.WordExclusions;

public interface IWordExclusionStore
{
    Task<IReadOnlyList<WordExclusionRule>> LoadAsync(CancellationToken cancellationToken = default);

    Task SaveAsync(IReadOnlyList<WordExclusionRule> rules, CancellationToken cancellationToken = default);
}
