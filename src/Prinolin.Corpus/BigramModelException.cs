/*
 * Reports a missing, malformed or invalid bigram model. FromFailures puts each failure on its own
 * line under the header.
 */
namespace Prinolin.Corpus;

public sealed class BigramModelException : Exception
{
    public BigramModelException(string message) : base(message) { }

    public BigramModelException(string message, Exception innerException) : base(message, innerException) { }

    public static BigramModelException FromFailures(string header, IEnumerable<string> failures) =>
        new(header + Environment.NewLine + string.Join(Environment.NewLine, failures.Select(f => "  - " + f)));
}
