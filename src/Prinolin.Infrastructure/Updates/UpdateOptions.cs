namespace Prinolin.Infrastructure.Updates;

public sealed class UpdateOptions
{
    /// <summary>Address of the JSON manifest that describes the latest release (an UpdateInfo).</summary>
    public Uri? ManifestUrl { get; set; }

    /// <summary>Where installers are downloaded to; the Updates folder of the data folder when empty.</summary>
    public string? DownloadDirectory { get; set; }
}
