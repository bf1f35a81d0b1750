namespace Prinolin.Domain;

/// <summary>
/// Maps characters from one layout to the equivalent characters in another.
/// Immutable: the character map is exposed read-only.
/// </summary>
public sealed record LayoutProfile
{
    public Layout SourceLayout { get; }
    public Layout TargetLayout { get; }

    /// <summary>
    /// Maps a character typed on SourceLayout to the character it produces on TargetLayout.
    /// Example: on a Latin→Russian map, { 'q' → 'й', 'Q' → 'Й' }.
    /// </summary>
    public IReadOnlyDictionary<char, char> CharacterMap { get; }

    public LayoutProfile(
        Layout sourceLayout,
        Layout targetLayout,
        IReadOnlyDictionary<char, char> characterMap)
    {
        if (sourceLayout == targetLayout)
            throw new UnsupportedLayoutException("Source and target layouts must differ.");
        if (characterMap.Count == 0)
            throw new ArgumentException("Character map must not be empty.", nameof(characterMap));

        SourceLayout = sourceLayout;
        TargetLayout = targetLayout;
        CharacterMap = characterMap;
    }

    /// <summary>Maps each character in the input; unmapped characters pass through unchanged.</summary>
    public string Convert(string input)
    {
        ArgumentNullException.ThrowIfNull(input);
        var result = new System.Text.StringBuilder(input.Length);
        foreach (var c in input)
            result.Append(CharacterMap.TryGetValue(c, out var mapped) ? mapped : c);
        return result.ToString();
    }
}
