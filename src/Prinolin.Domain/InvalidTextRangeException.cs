namespace Prinolin.Domain;

/// <summary>
/// Thrown when a TextRange is constructed with invalid bounds,
/// or when a text range is applied to a text shorter than end.
/// </summary>
public sealed class InvalidTextRangeException : DomainException
{
    public InvalidTextRangeException(string message) : base(message) { }
}
