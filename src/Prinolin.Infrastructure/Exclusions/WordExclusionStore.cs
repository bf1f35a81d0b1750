/*
 * Keeps word exclusion rules in a versioned JSON file, by default at a shared data path. Loading
 * reads the whole file, checks the version and returns its rules. Saving writes a new temp file
 * beside the target and swaps it in, so a failure before the swap leaves the existing file
 * untouched. Read and write failures surface as WordExclusionPersistenceException.
 */
using System.Text.Json;
using Prinolin.Application.WordExclusions;
using Prinolin.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;

namespace Prinolin.Infrastructure.Exclusions;

internal sealed record WordExclusionStoreData
{
    /// <summary>
    /// Only this version is accepted on load; any other value makes LoadAsync throw.
    /// </summary>
    public const int CurrentVersion = 1;

    public int Version { get; init; } = CurrentVersion;

    public IReadOnlyList<WordExclusionRule> Rules { get; init; } = [];
}

internal sealed class WordExclusionStore : IWordExclusionStore
{
    private readonly string _storePath;
    private readonly ILogger<WordExclusionStore>? _logger;

    /// <param name="logger">Optional; when null cleanup diagnostics are not emitted (unit tests / explicit paths).</param>
    public WordExclusionStore(ILogger<WordExclusionStore>? logger = null, string? storePath = null)
    {
        _logger = logger;
        _storePath = storePath ?? PrinolinDataPaths.WordExclusionsJsonPath;
    }

    public Task<IReadOnlyList<WordExclusionRule>> LoadAsync(CancellationToken cancellationToken = default)
    {
        // Reading is synchronous, so the token is not observed.
        _ = cancellationToken;
        // A missing file is not an error: it means there are no rules yet.
        if (!File.Exists(_storePath))
        {
            return Task.FromResult<IReadOnlyList<WordExclusionRule>>(Array.Empty<WordExclusionRule>());
        }

        WordExclusionStoreData data;
        try
        {
            var json = File.ReadAllText(_storePath);
            data = JsonSerializer.Deserialize<WordExclusionStoreData>(json, JsonOptions)
                   ?? throw new JsonException("Word exclusion store deserialized to null.");
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            throw new WordExclusionPersistenceException("Word exclusion store could not be read.", ex);
        }

        if (data.Version != WordExclusionStoreData.CurrentVersion)
        {
            throw new WordExclusionPersistenceException("Word exclusion store schema version is not supported.");
        }

        // A file whose rules are JSON null still loads as an empty list.
        return Task.FromResult<IReadOnlyList<WordExclusionRule>>(data.Rules ?? Array.Empty<WordExclusionRule>());
    }

    public async Task SaveAsync(IReadOnlyList<WordExclusionRule> rules, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(rules);

        // A fresh Guid suffix gives each save its own temp file, and CreateNew fails rather than
        // overwrite one that already exists.
        var tempPath = $"{_storePath}.{Guid.NewGuid():N}.tmp";
        try
        {
            var directory = Path.GetDirectoryName(_storePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var data = new WordExclusionStoreData { Version = WordExclusionStoreData.CurrentVersion, Rules = rules };
            await using (var stream = new FileStream(
                tempPath,
                FileMode.CreateNew,
                FileAccess.Write,
                FileShare.None,
                bufferSize: 4096,
                FileOptions.Asynchronous))
            {
                await JsonSerializer.SerializeAsync(stream, data, JsonOptions, cancellationToken).ConfigureAwait(false);
                await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
                // Flush(true) also pushes OS buffers to disk, so the data is durable before the
                // temp file replaces the store.
                stream.Flush(true);
            }

            AtomicFileReplace.Replace(tempPath, _storePath);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Any failure, including one in Replace, removes the temp file and is wrapped;
            // cancellation is handled below and rethrown unwrapped.
            TryDeleteTemp(tempPath);
            throw new WordExclusionPersistenceException("Word exclusion store could not be written.", ex);
        }
        catch (OperationCanceledException)
        {
            TryDeleteTemp(tempPath);
            throw;
        }
    }

    private void TryDeleteTemp(string tempPath)
    {
        try
        {
            // Cleanup errors are swallowed so they never hide the original failure; only the
            // exception type and HResult are logged.
            File.Delete(tempPath);
        }
        catch (Exception ex)
        {
            _logger?.LogDebug(
                "Word exclusion store temp cleanup failed. ExceptionType={ExceptionType}, HResult={HResult}.",
                ex.GetType().FullName ?? ex.GetType().Name,
                ex.HResult);
        }
    }

    /// <summary>
    /// Camel-case names must match between save and load; indented output keeps the file readable.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    };
}
