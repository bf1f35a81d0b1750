/*
 * Reports a missing, malformed or invalid frequency model. FromFailures puts each failure on its
 * own line under the header.
 */
namespace Prinolin.Corpus;

public sealed class FrequencyModelException : Exception
{
    public FrequencyModelException(string message) : base(message) { }

    public FrequencyModelException(string message, Exception innerException) : base(message, innerException) { }

    public static FrequencyModelException FromFailures(string header, IEnumerable<string> failures) =>
        new(header + Environment.NewLine + string.Join(Environment.NewLine, failures.Select(f => "  - " + f)));
}
