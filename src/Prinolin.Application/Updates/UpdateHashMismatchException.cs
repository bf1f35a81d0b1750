namespace Prinolin.Application.Updates;

/// <summary>A downloaded installer's SHA-256 differs from the one the update manifest gives.</summary>
public sealed class UpdateHashMismatchException(string message) : Exception(message);
