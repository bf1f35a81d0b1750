namespace Prinolin.Domain;

/// <summary>
/// Represents a keyboard layout (e.g. "us", "ru", "de").
/// Immutable identifier — two layouts with the same Id are equal.
/// </summary>
public sealed record Layout
{
    public string Id { get; }
    public string DisplayName { get; }
    public LanguageCode Language { get; }

    public Layout(string id, string displayName, LanguageCode language)
    {
        ArgumentException.ThrowIfNullOrEmpty(id);
        ArgumentException.ThrowIfNullOrEmpty(displayName);
        Id = id;
        DisplayName = displayName;
        Language = language;
    }

    public bool Equals(Layout? other) =>
        other is not null && string.Equals(Id, other.Id, StringComparison.Ordinal);

    public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Id);
}
