namespace Prinolin.Application.Updates;

/// <summary>A released version and its installer, as the update manifest describes it.</summary>
public sealed record UpdateInfo(Version Version, Uri InstallerUrl, long Size, string Sha256);
