namespace Prinolin.Domain;

/// <summary>
/// A logical keyboard key as recognised by Prinolin's hotkey system.
/// Opaque string wrapper — platform mapping happens in the Infrastructure layer.
/// Readonly record struct (value type).
/// </summary>
public readonly record struct KeyboardKey
{
    public string Value { get; }

    public KeyboardKey(string value)
    {
        ArgumentException.ThrowIfNullOrEmpty(value);
        Value = value;
    }
}
