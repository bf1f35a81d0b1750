namespace Prinolin.Domain;

/// <summary>
/// Base class for all domain-level exceptions.
/// Infrastructure and application layers should catch DomainException
/// rather than specific subtypes unless they need to distinguish them.
/// </summary>
public abstract class DomainException : Exception
{
    protected DomainException(string message) : base(message) { }
    protected DomainException(string message, Exception inner) : base(message, inner) { }
}
