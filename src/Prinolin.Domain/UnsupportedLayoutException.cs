namespace Prinolin.Domain;

/// <summary>
/// Thrown when a requested layout is not recognised by the registry,
/// or when a LayoutProfile cannot be constructed (e.g. source == target).
/// </summary>
public sealed class UnsupportedLayoutException : DomainException
{
    public UnsupportedLayoutException(string message) : base(message) { }
}
