using Prinolin.Domain;

namespace Prinolin.Application.Diagnostics;

public interface IInputDiagnosticsSnapshotWriter
{
    /// <summary>Writes the captured input to a diagnostics file and returns that file.</summary>
    Task<FileInfo> WriteAsync(TextSnapshot snapshot, CancellationToken cancellationToken = default);
}
