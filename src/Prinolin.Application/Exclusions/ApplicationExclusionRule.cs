/*
 * Describes one excluded application. ApplicationExclusionSnapshot turns the identity kind and
 * value into an index key; the other members carry display text, flags and timestamps.
 */
namespace Prinolin.Application.Exclusions;

/// <summary>An application in which no correction takes place.</summary>
public sealed record ApplicationExclusionRule
{
    public Guid Id { get; init; }
    public ApplicationExclusionIdentityKind IdentityKind { get; init; }
    /// <summary>
    /// An empty or blank value has no canonical form, so TryGetIndexKey returns false for it.
    /// </summary>
    public string IdentityValue { get; init; } = string.Empty;
    public string DisplayName { get; init; } = string.Empty;
    public string? Description { get; init; }
    public bool IsBuiltin { get; init; }
    public bool IsEnabled { get; init; }
    public DateTimeOffset CreatedAt { get; init; }
    public DateTimeOffset UpdatedAt { get; init; }
}
