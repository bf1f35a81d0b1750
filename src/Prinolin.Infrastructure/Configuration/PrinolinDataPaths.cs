namespace Prinolin.Infrastructure.Configuration;

/// <summary>
/// Prinolin keeps its files in one folder, <c>Prinolin</c> under the user's local application data
/// (<c>%LOCALAPPDATA%</c> on Windows, <c>$XDG_DATA_HOME</c> or <c>~/.local/share</c> elsewhere).
/// </summary>
public static class PrinolinDataPaths
{
    public static string DataDirectory =>
        Path.Combine(Environment.GetFolderPath(
            Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Prinolin");

    public static string SettingsJsonPath => Path.Combine(DataDirectory, "settings.json");

    public static string WordExclusionsJsonPath => Path.Combine(DataDirectory, "word-exclusions.json");

    public static string JournalPath => Path.Combine(DataDirectory, "journal.log");

    public static string DiagnosticsDirectory => Path.Combine(DataDirectory, "Diagnostics");
}
