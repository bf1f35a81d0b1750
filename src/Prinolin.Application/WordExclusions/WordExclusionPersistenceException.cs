namespace Prinolin.Application.WordExclusions;

/// <summary>The word exclusion store could not be read or written.</summary>
public sealed class WordExclusionPersistenceException : Exception
{
    public WordExclusionPersistenceException(string message) : base(message) { }

    public WordExclusionPersistenceException(string message, Exception innerException) : base(message, innerException) { }
}
