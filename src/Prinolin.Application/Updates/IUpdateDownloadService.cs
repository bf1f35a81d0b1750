using Prinolin.Domain.Updates;

namespace Prinolin.Application.Updates;

public interface IUpdateDownloadService
{
    /// <summary>Downloads and verifies the installer of <paramref name="update"/>.</summary>
    Task<FileInfo> DownloadAsync(
        UpdateInfo update,
        IProgress<UpdateDownloadProgress> progress,
        CancellationToken cancellationToken);
}
