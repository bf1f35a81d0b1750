/*
 * Fetches the update manifest from the configured address and deserializes it into an UpdateInfo
 * with GetFromJsonAsync's web JSON defaults.
 */
using System.Net.Http.Json;
using Prinolin.Application.Updates;
using Microsoft.Extensions.Options;

namespace Prinolin.Infrastructure.Updates;

/// <summary>Reads the latest release's <see cref="UpdateInfo"/> from the JSON manifest at <see cref="UpdateOptions.ManifestUrl"/>.</summary>
public sealed class HttpUpdateProvider(HttpClient httpClient, IOptions<UpdateOptions> options) : IUpdateProvider
{
    public async Task<UpdateInfo> GetLatestAsync(CancellationToken cancellationToken = default)
    {
        // The address is checked on each call, so a missing setting fails only when an update
        // check runs.
        var manifestUrl = options.Value.ManifestUrl
            ?? throw new InvalidOperationException("No update manifest address is set (UpdateOptions.ManifestUrl).");

        // A manifest body of JSON null yields null, which is reported as InvalidDataException.
        return await httpClient.GetFromJsonAsync<UpdateInfo>(manifestUrl, cancellationToken).ConfigureAwait(false)
               ?? throw new InvalidDataException($"Update manifest {manifestUrl} is empty.");
    }
}
