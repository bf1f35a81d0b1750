/*
 * Reads and writes AppSettings as indented camel-case JSON at one path. Loading returns null when
 * the file is absent; otherwise it deserializes, logs JSON, IO and access failures and wraps them
 * in InfrastructureException. Saving writes a uniquely named temporary file beside the target and
 * then moves it over the target. A failed or cancelled save deletes the temporary file before the
 * exception leaves.
 */
using System.Text.Json;
using Prinolin.Infrastructure.Configuration;
using Prinolin.Infrastructure.Exceptions;
using Microsoft.Extensions.Logging;

namespace Prinolin.Infrastructure.Persistence;

/// <summary>Keeps <see cref="AppSettings"/> in a JSON file, replaced atomically on every save.</summary>
public sealed partial class JsonSettingsRepository : ISettingsRepository
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { WriteIndented = true };

    private readonly ILogger<JsonSettingsRepository> _logger;
    private readonly string _path;

    public JsonSettingsRepository(ILogger<JsonSettingsRepository> logger, string path)
    {
        // A null or empty path is rejected here, so every later file call has a path to work with.
        ArgumentException.ThrowIfNullOrEmpty(path);
        _logger = logger;
        _path = path;
    }

    public static string DefaultSettingsPath => PrinolinDataPaths.SettingsJsonPath;

    public async Task<AppSettings?> LoadAsync(CancellationToken cancellationToken = default)
    {
        // No file means nothing has been saved yet, and callers get null instead of an exception.
        if (!File.Exists(_path))
        {
            return null;
        }

        try
        {
            await using var stream = File.OpenRead(_path);
            // A file holding the JSON literal null deserializes to null. It is turned into a
            // JsonException so the catch below reports it like any other broken file.
            return await JsonSerializer.DeserializeAsync<AppSettings>(stream, JsonOptions, cancellationToken).ConfigureAwait(false)
                   ?? throw new JsonException("Settings file deserialized to null.");
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            Log.Failed(_logger, "read", _path, ex);
            throw new InfrastructureException("Settings file could not be read.", ex);
        }
    }

    public async Task SaveAsync(AppSettings settings, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(settings);

        // A new Guid per save gives each call its own temporary file, such as settings.json.<32
        // hex digits>.tmp, in the same folder as the target.
        var tempPath = $"{_path}.{Guid.NewGuid():N}.tmp";
        try
        {
            // GetFullPath comes first because GetDirectoryName of a bare name like settings.json
            // returns an empty string, which CreateDirectory rejects; the full path yields the
            // current folder.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path))!);
            await File.WriteAllTextAsync(tempPath, JsonSerializer.Serialize(settings, JsonOptions), cancellationToken)
                .ConfigureAwait(false);
            AtomicFileReplace.Replace(tempPath, _path);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Removes any partly written temporary file before the failure is logged and wrapped.
            File.Delete(tempPath);
            Log.Failed(_logger, "written", _path, ex);
            throw new InfrastructureException("Settings file could not be written.", ex);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is not wrapped; it is rethrown unchanged after the temporary file is
            // cleaned up.
            File.Delete(tempPath);
            throw;
        }
    }

    private static partial class Log
    {
        /// <summary>
        /// Operation fills the message with either read or written.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "Settings file could not be {Operation}: {Path}.")]
        public static partial void Failed(ILogger logger, string operation, string path, Exception ex);
    }
}
