/*
 * Downloads an update installer over HTTP into a .tmp file next to its final name, reporting
 * progress as bytes arrive, then checks the size and SHA-256 hash before moving the file into
 * place. DownloadAsync drives the whole flow. It resolves the directory and file name, streams the
 * response through CopyWithProgressAsync and verifies the file with ComputeSha256Async before
 * renaming it. Its finally block calls TryDelete on the temp path, so a failure or cancellation
 * removes the partial file, while after a successful move nothing is left to delete. The nested
 * Log class holds the source-generated messages used along the way.
 */
using System.Security.Cryptography;
using Prinolin.Application.Updates;
using Prinolin.Domain.Updates;
using Prinolin.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Prinolin.Infrastructure.Updates;

/// <summary>
/// Downloads the update installer with progress reporting and SHA-256 integrity
/// verification. Streams to a temporary file so a failed or
/// cancelled download never leaves a partial installer behind, and verifies the
/// installer hash so a corrupted or tampered file is rejected before any
/// installation attempt.
/// </summary>
public sealed partial class HttpUpdateDownloadService : IUpdateDownloadService
{
    /// <summary>
    /// 81920 bytes stays under the 85,000-byte large object heap threshold and sizes both the copy
    /// buffer and the file streams' internal buffers.
    /// </summary>
    private const int BufferSize = 81920;

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly UpdateOptions _options;
    private readonly ILogger<HttpUpdateDownloadService> _logger;

    public HttpUpdateDownloadService(
        IHttpClientFactory httpClientFactory,
        IOptions<UpdateOptions> options,
        ILogger<HttpUpdateDownloadService> logger)
    {
        _httpClientFactory = httpClientFactory;
        // The options value is read once here, so the download directory setting stays fixed for
        // this instance's lifetime.
        _options = options.Value;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task<FileInfo> DownloadAsync(
        UpdateInfo update,
        IProgress<UpdateDownloadProgress> progress,
        CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(update);
        ArgumentNullException.ThrowIfNull(progress);

        var directory = ResolveDownloadDirectory();
        Directory.CreateDirectory(directory);

        var fileName = ResolveFileName(update);
        var finalPath = Path.Combine(directory, fileName);
        // The same .tmp name is reused on every attempt, and FileMode.Create below truncates
        // anything left from an earlier try.
        var tempPath = finalPath + ".tmp";

        Log.Started(_logger, update.Version.ToString(), update.InstallerUrl.ToString(), tempPath);

        try
        {
            using var client = _httpClientFactory.CreateClient(nameof(HttpUpdateDownloadService));
            // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed
            // to disk rather than buffered in memory; a non-success status then makes
            // EnsureSuccessStatusCode throw HttpRequestException.
            using var response = await client
                .GetAsync(update.InstallerUrl, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
                .ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            // ContentLength is null when the server sends no length, and progress then carries no
            // percentage.
            var totalBytes = response.Content.Headers.ContentLength;

            await using (var source = await response.Content
                .ReadAsStreamAsync(cancellationToken)
                .ConfigureAwait(false))
            await using (var destination = new FileStream(
                tempPath,
                FileMode.Create,
                FileAccess.Write,
                FileShare.None,
                BufferSize,
                useAsync: true))
            {
                await CopyWithProgressAsync(source, destination, totalBytes, progress, cancellationToken)
                    .ConfigureAwait(false);
            }

            // The length is measured after the await using block has disposed the file stream, so
            // every buffered byte is already flushed; a Size of zero or less skips this check.
            var actualSize = new FileInfo(tempPath).Length;
            if (update.Size > 0 && actualSize != update.Size)
            {
                throw new IOException(
                    $"Downloaded size {actualSize} does not match the expected {update.Size}.");
            }

            var actualHash = await ComputeSha256Async(tempPath, cancellationToken).ConfigureAwait(false);
            // The computed hash is lowercase hex, and the ignore-case comparison accepts the
            // expected value in either case.
            if (!string.Equals(actualHash, update.Sha256, StringComparison.OrdinalIgnoreCase))
            {
                Log.HashMismatch(
                    _logger,
                    update.Version.ToString(),
                    update.Sha256,
                    actualHash);
                throw new UpdateHashMismatchException(
                    $"Downloaded installer SHA-256 {actualHash} does not match the expected {update.Sha256}.");
            }

            // overwrite replaces an installer of the same name left by an earlier download.
            File.Move(tempPath, finalPath, overwrite: true);

            Log.Completed(_logger, finalPath, actualSize);
            return new FileInfo(finalPath);
        }
        catch (OperationCanceledException)
        {
            // Cancellation, HTTP and I/O failures are logged and rethrown unchanged, and the
            // finally block still removes the temp file.
            Log.Cancelled(_logger, update.Version.ToString());
            throw;
        }
        catch (HttpRequestException ex)
        {
            Log.Failed(_logger, update.InstallerUrl.ToString(), ex);
            throw;
        }
        catch (IOException ex)
        {
            Log.Failed(_logger, update.InstallerUrl.ToString(), ex);
            throw;
        }
        finally
        {
            TryDelete(tempPath);
        }
    }

    private async Task CopyWithProgressAsync(
        Stream source,
        Stream destination,
        long? totalBytes,
        IProgress<UpdateDownloadProgress> progress,
        CancellationToken cancellationToken)
    {
        var buffer = new byte[BufferSize];
        long received = 0;
        var nextLogPercent = 25;

        // The first report shows zero bytes; its percent is 0 when the total is known and
        // positive, and null otherwise, because a null total compares false.
        progress.Report(new UpdateDownloadProgress(0, totalBytes, totalBytes > 0 ? 0d : null));

        int read;
        while ((read = await source.ReadAsync(buffer, cancellationToken).ConfigureAwait(false)) > 0)
        {
            await destination.WriteAsync(buffer.AsMemory(0, read), cancellationToken).ConfigureAwait(false);
            received += read;

            // The percent is clamped to 100 in case the server sends more bytes than its declared
            // length.
            var percent = totalBytes > 0 ? Math.Min(100d, received * 100d / totalBytes.Value) : (double?)null;
            progress.Report(new UpdateDownloadProgress(received, totalBytes, percent));

            if (percent is { } value && value >= nextLogPercent)
            {
                Log.Progress(_logger, received, totalBytes ?? 0, (int)value);
                // The next threshold is rounded up to the following 25-percent band, so logging
                // happens at most once per band. For example, a jump from 20 to 57 percent logs
                // once and sets the next threshold to 75, and reaching 100 sets it to 125, so
                // nothing more is logged.
                nextLogPercent = ((int)value / 25 * 25) + 25;
            }
        }
    }

    private static async Task<string> ComputeSha256Async(string path, CancellationToken cancellationToken)
    {
        // FileShare.None stops any other handle from opening the file while it is being hashed.
        await using var stream = new FileStream(
            path,
            FileMode.Open,
            FileAccess.Read,
            FileShare.None,
            BufferSize,
            useAsync: true);

        var hash = await SHA256.HashDataAsync(stream, cancellationToken).ConfigureAwait(false);
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    private string ResolveDownloadDirectory()
    {
        if (!string.IsNullOrWhiteSpace(_options.DownloadDirectory))
        {
            return _options.DownloadDirectory;
        }

        // With no directory configured, installers go into an Updates folder under the
        // application's data directory.
        return Path.Combine(PrinolinDataPaths.DataDirectory, "Updates");
    }

    private static string ResolveFileName(UpdateInfo update)
    {
        // This takes the last segment of the URL path, so /releases/Setup.exe gives Setup.exe; a
        // path ending in a slash gives an empty name and falls back to the version-based name.
        var fromUrl = Path.GetFileName(update.InstallerUrl.AbsolutePath);
        return string.IsNullOrWhiteSpace(fromUrl)
            ? $"Prinolin-{update.Version}-Setup.exe"
            : fromUrl;
    }

    private static void TryDelete(string path)
    {
        // Exceptions are swallowed so that cleanup in the finally block never replaces the
        // exception that ended the download.
        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }


    /// <summary>High-performance, allocation-free download diagnostics.</summary>
    private static partial class Log
    {
        [LoggerMessage(
            EventId = 2422,
            Level = LogLevel.Information,
            Message = "Update download started. Version={Version}, Url={Url}, Temp={TempPath}.")]
        public static partial void Started(ILogger logger, string version, string url, string tempPath);

        [LoggerMessage(
            EventId = 2423,
            Level = LogLevel.Debug,
            Message = "Update download progress. Received={Received}, Total={Total}, Percent={Percent}.")]
        public static partial void Progress(ILogger logger, long received, long total, int percent);

        [LoggerMessage(
            EventId = 2424,
            Level = LogLevel.Information,
            Message = "Update download completed. Path={Path}, Size={Size}.")]
        public static partial void Completed(ILogger logger, string path, long size);

        [LoggerMessage(
            EventId = 2425,
            Level = LogLevel.Information,
            Message = "Update download cancelled. Version={Version}.")]
        public static partial void Cancelled(ILogger logger, string version);

        [LoggerMessage(
            EventId = 2426,
            Level = LogLevel.Warning,
            Message = "Update download failed. Url={Url}.")]
        public static partial void Failed(ILogger logger, string url, Exception exception);

        /// <summary>
        /// This is logged at Error level with both hashes just before UpdateHashMismatchException
        /// is thrown.
        /// </summary>
        [LoggerMessage(
            EventId = 2431,
            Level = LogLevel.Error,
            Message = "Downloaded installer failed SHA-256 verification and was rejected. Version={Version}, Expected={Expected}, Actual={Actual}.")]
        public static partial void HashMismatch(ILogger logger, string version, string expected, string actual);
    }
}
