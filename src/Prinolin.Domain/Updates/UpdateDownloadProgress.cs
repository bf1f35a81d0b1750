/*
 * Download progress snapshot: bytes received, with optional total size and percentage.
 */
namespace Prinolin.Domain.Updates;

public sealed record UpdateDownloadProgress(
    long BytesReceived,
    long? TotalBytes,
    double? Percentage);
