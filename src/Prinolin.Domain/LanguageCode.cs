namespace Prinolin.Domain;

/// <summary>
/// IETF BCP-47 language tag, e.g. "en", "ru", "de", "zh-Hans".
/// Readonly record struct (value type) — used by Layout.Language.
/// </summary>
public readonly record struct LanguageCode
{
    public string Value { get; }

    public LanguageCode(string value)
    {
        ArgumentException.ThrowIfNullOrEmpty(value);
        Value = value.ToLowerInvariant();
    }
}
