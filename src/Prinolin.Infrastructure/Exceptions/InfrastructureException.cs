/*
 * Defines one sealed exception type for this layer, carrying a message and, optionally, the inner
 * exception it wraps.
 */
namespace Prinolin.Infrastructure.Exceptions;

/// <summary>
/// Base exception for Prinolin.Infrastructure.
/// </summary>
public sealed class InfrastructureException : Exception
{
    public InfrastructureException(string message)
        : base(message)
    {
    }

    public InfrastructureException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
