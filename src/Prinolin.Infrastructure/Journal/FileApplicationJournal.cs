using Prinolin.Application.Journal;
using Prinolin.Infrastructure.Configuration;

namespace Prinolin.Infrastructure.Journal;

/// <summary>Appends journal entries, one line each with its time, to the journal file in the data folder.</summary>
internal sealed class FileApplicationJournal : IApplicationJournal
{
    public Task AppendAsync(string entry, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(entry);
        Directory.CreateDirectory(PrinolinDataPaths.DataDirectory);
        return File.AppendAllTextAsync(
            PrinolinDataPaths.JournalPath,
            $"{DateTimeOffset.Now:O} {entry}{Environment.NewLine}",
            cancellationToken);
    }
}
