namespace Prinolin.Application.Journal;

public interface IApplicationJournal
{
    /// <summary>Appends one entry, with its time, to the journal.</summary>
    Task AppendAsync(string entry, CancellationToken cancellationToken = default);
}
