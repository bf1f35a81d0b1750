/*
 * Serializes a captured text snapshot to indented JSON with web defaults (camel-case names) and
 * returns the written file. The Diagnostics folder is created first, so the first write works on a
 * fresh data folder.
 */
using System.Text.Json;
using Prinolin.Application.Diagnostics;
using Prinolin.Domain;
using Prinolin.Infrastructure.Configuration;

namespace Prinolin.Infrastructure.Diagnostics;

/// <summary>Writes each captured input snapshot as a JSON file in the data folder's Diagnostics folder.</summary>
internal sealed class InputDiagnosticsSnapshotWriter : IInputDiagnosticsSnapshotWriter
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { WriteIndented = true };

    public async Task<FileInfo> WriteAsync(TextSnapshot snapshot, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(snapshot);
        var directory = Directory.CreateDirectory(PrinolinDataPaths.DiagnosticsDirectory);
        // The name holds the UTC capture time down to the tick. Two snapshots captured at the same
        // tick get the same name, and the later write replaces the earlier file.
        var path = Path.Combine(directory.FullName, $"input-{snapshot.CapturedAt.UtcDateTime:yyyyMMdd-HHmmss-fffffff}.json");
        await File.WriteAllTextAsync(path, JsonSerializer.Serialize(snapshot, JsonOptions), cancellationToken)
            .ConfigureAwait(false);
        return new FileInfo(path);
    }
}
