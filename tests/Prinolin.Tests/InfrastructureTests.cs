/*
 * Integration tests for the infrastructure layer, wired through the same registrations the app
 * uses. Every test builds one or more service providers over the real domain and infrastructure
 * services plus a fake hotkey manager, then checks what lands on disk: settings with defaults and
 * legacy migration, the application and word exclusion stores, hotkey registration, the update
 * download and install path, and the journal and diagnostics files. Tests that build a second
 * provider show that a value survives through the files rather than in memory. A small local HTTP
 * server supplies the update manifest and installer.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Prinolin.Application.Diagnostics;
using Prinolin.Application.Exclusions;
using Prinolin.Application.Hotkeys;
using Prinolin.Application.Journal;
using Prinolin.Application.Updates;
using Prinolin.Application.WordExclusions;
using Prinolin.Domain;
using Prinolin.Domain.Updates;
using Prinolin.Infrastructure;
using Prinolin.Infrastructure.Exceptions;
using Prinolin.Infrastructure.Persistence;
using Prinolin.Infrastructure.Updates;

namespace Prinolin.Tests;

/// <summary>Each test points the data folder (XDG_DATA_HOME) at a folder under its own temporary folder that does not
/// exist yet; they run one by one.</summary>
public sealed class InfrastructureTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for every test, so each test gets its own root and its
    /// own cleanup.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("prinolin-data-").FullName;
    /// <summary>
    /// One fake is shared by every provider a test builds, so the test can inspect registrations
    /// and simulate presses; Refused must be set before the hotkey service starts.
    /// </summary>
    private readonly TestHotkeyManager _hotkeys = new();

    /// <summary>
    /// The variable is process-wide, so it has to be set before Compose resolves any service that
    /// looks up the data folder.
    /// </summary>
    public InfrastructureTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "data"));

    public void Dispose() => Directory.Delete(_root, recursive: true);

    /// <summary>
    /// The Prinolin folder under the data folder is where the services are expected to write;
    /// DataFile("") yields the folder itself because Path.Combine drops empty segments.
    /// </summary>
    private string DataFile(string name) => Path.Combine(_root, "data", "Prinolin", name);

    /// <summary>
    /// Each call returns an independent provider with its own singletons, so nothing is shared
    /// between calls except the files; the optional delegate overrides UpdateOptions.
    /// </summary>
    private ServiceProvider Compose(Action<UpdateOptions>? updates = null)
    {
        var services = new ServiceCollection().AddLogging().AddDomain().AddInfrastructure()
            .AddSingleton<IHotkeyManager>(_hotkeys);
        if (updates is not null)
            services.Configure(updates);
        return services.BuildServiceProvider();
    }

    private static Task<AppSettings> Settings(ServiceProvider services) =>
        services.GetRequiredService<ISettingsService>().GetAsync();

    [Fact]
    public async Task Settings_FirstLoadWritesDefaults_AndUpdatesPersist()
    {
        var settings = await Settings(Compose());

        // A first load with no file seeds six built-in rules and must also create settings.json.
        Assert.Equal(6, settings.ApplicationExclusionRules.Count(r => r.IsBuiltin));
        Assert.True(File.Exists(DataFile("settings.json")));

        // The update and the reread use fresh providers, so the assertions can only pass if the
        // change was written to the file.
        await Compose().GetRequiredService<ISettingsService>().UpdateAsync(s => s with { DarkTheme = true });
        var reread = await Settings(Compose());

        Assert.True(reread.DarkTheme);
        // The total is still six, so loading an existing file does not seed the built-ins again.
        Assert.Equal(6, reread.ApplicationExclusionRules.Count);
    }

    [Fact]
    public async Task Settings_Version1File_MigratesLegacyAppsOnce()
    {
        Directory.CreateDirectory(DataFile(""));
        // The legacy list mixes a bare name, a full path, a blank entry, a relative path, a folder
        // path, a case-different duplicate with extension and a name without extension; only three
        // rules are expected to come out.
        File.WriteAllText(DataFile("settings.json"), """
            {"Version": 1, "ExcludedApps": ["notepad", "C:\\Tools\\app.exe", " ", "Tools\\relative.exe",
             "C:\\Tools\\", "NOTEPAD.EXE", "cmd"]}
            """);

        var first = await Settings(Compose());
        var again = await Settings(Compose());

        var migrated = first.ApplicationExclusionRules.Where(r => !r.IsBuiltin).ToList();
        // Bare names gain ".exe", NOTEPAD.EXE collapses into the earlier notepad entry, and the
        // blank, relative and folder entries are dropped.
        Assert.Equal(["notepad.exe", @"C:\Tools\app.exe", "cmd.exe"], migrated.Select(r => r.IdentityValue));
        // Display names are the file names without extension.
        Assert.Equal(["notepad", "app", "cmd"], migrated.Select(r => r.DisplayName));
        Assert.Equal(ApplicationExclusionIdentityKind.Path, migrated[1].IdentityKind);
        // The migrated file carries five built-ins, one fewer than a fresh file.
        Assert.Equal(5, first.ApplicationExclusionRules.Count(r => r.IsBuiltin));
        Assert.Equal(2, first.Version);
        // A second load through a new provider returns identical rules, so the migration ran once
        // and left a version 2 file.
        Assert.Equal(first.ApplicationExclusionRules, again.ApplicationExclusionRules);
    }

    [Fact]
    public async Task Settings_UnreadableFile_ThrowsInfrastructureException()
    {
        Directory.CreateDirectory(DataFile(""));
        File.WriteAllText(DataFile("settings.json"), "{ not json");

        // Malformed JSON must surface as an exception instead of being replaced with defaults.
        await Assert.ThrowsAsync<InfrastructureException>(() => Settings(Compose()));
    }

    [Fact]
    public async Task ApplicationExclusions_SaveAndLoadThroughSettings_BuiltinsAreSeededOnlyOnce()
    {
        var store = Compose().GetRequiredService<IApplicationExclusionStore>();
        // Dropping the cmd.exe rule and reloading checks that a removed rule stays removed, which
        // fails if built-ins were seeded on every load.
        var rules = (await store.LoadAsync()).Where(r => r.IdentityValue != "cmd.exe").ToList();
        rules.Add(new ApplicationExclusionRule { IdentityValue = "game.exe", DisplayName = "Game", IsEnabled = true });

        await store.SaveAsync(rules);
        var reloaded = await Compose().GetRequiredService<IApplicationExclusionStore>().LoadAsync();

        // Record equality compares the whole list in order, so the added rule and every flag must
        // round-trip.
        Assert.Equal(rules, reloaded);
    }

    [Fact]
    public async Task WordExclusions_RoundTrip_AndBrokenFilesThrow()
    {
        var store = Compose().GetRequiredService<IWordExclusionStore>();
        // With no file yet, the store yields an empty list.
        Assert.Empty(await store.LoadAsync());

        // One Latin and one Cyrillic word check that non-ASCII text survives the round trip.
        await store.SaveAsync([new WordExclusionRule("ghbdtn"), new WordExclusionRule("руддщ")]);

        Assert.Equal(["ghbdtn", "руддщ"], (await store.LoadAsync()).Select(r => r.Word));
        // Apart from settings.json, the save leaves exactly one file, with no temporary or backup
        // files beside it.
        Assert.Equal(["word-exclusions.json"], Directory.GetFiles(DataFile("")).Select(Path.GetFileName).Where(f => f != "settings.json"));

        File.WriteAllText(DataFile("word-exclusions.json"), "{ broken");
        await Assert.ThrowsAsync<WordExclusionPersistenceException>(() => store.LoadAsync());
        // A well-formed file with version 2 is rejected as well, not just broken JSON.
        File.WriteAllText(DataFile("word-exclusions.json"), """{"version": 2, "rules": []}""");
        await Assert.ThrowsAsync<WordExclusionPersistenceException>(() => store.LoadAsync());
    }

    [Fact]
    public async Task Hotkeys_RegisterFromSettings_ReportActions_ReloadAndStop()
    {
        var services = Compose();
        var hotkeys = services.GetRequiredService<IHotkeyService>();
        var actions = new List<HotkeyAction>();
        hotkeys.Triggered += (_, action) => actions.Add(action);

        await hotkeys.StartAsync();
        // Starting registers ids 1 to 5 from the default settings.
        Assert.Equal([1, 2, 3, 4, 5], _hotkeys.Registered.Keys.Order());
        _hotkeys.Press(2);
        // Id 42 was never registered, so it must produce no action.
        _hotkeys.Press(42);
        Assert.Equal([HotkeyAction.ForceCorrection], actions);

        var undo = new HotkeyDescriptor(5, HotkeyModifiers.Control, 0x5A);
        await services.GetRequiredService<ISettingsService>().UpdateAsync(
            s => s with { Hotkeys = s.Hotkeys with { CorrectionUndo = undo } });
        // Reload registers again from the updated settings, replacing the descriptor under id 5.
        await hotkeys.ReloadAsync();
        Assert.Equal(undo, _hotkeys.Registered[5]);

        await hotkeys.StopAsync();
        // After stopping, all ids are unregistered and a press adds nothing to the action list.
        _hotkeys.Press(2);
        Assert.Empty(_hotkeys.Registered);
        Assert.Single(actions);
    }

    [Fact]
    public async Task Hotkeys_RefusedRegistration_OthersStillRegister()
    {
        // The fake throws for id 3 when it is registered.
        _hotkeys.Refused = 3;

        await Compose().GetRequiredService<IHotkeyService>().StartAsync();

        // One refused id neither fails StartAsync nor stops the remaining ids from registering.
        Assert.Equal([1, 2, 4, 5], _hotkeys.Registered.Keys.Order());
    }

    [Fact]
    public async Task Updates_ReadManifest_DownloadVerified_AndStartInstaller()
    {
        // The installer is a shell script that writes installed.txt next to itself, giving the
        // test a marker to wait for.
        var installer = "#!/bin/sh\necho installed > \"$(dirname \"$0\")/installed.txt\"\n"u8.ToArray();
        // The manifest carries the SHA-256 as lowercase hex; the download service compares the
        // file against it.
        var hash = Convert.ToHexString(SHA256.HashData(installer)).ToLowerInvariant();
        using var server = new FileServer();
        server.Files["/setup.sh"] = installer;
        server.Files["/manifest.json"] = Encoding.UTF8.GetBytes(
            $$"""{"version": "1.2.0", "installerUrl": "{{server.Address}}setup.sh", "size": {{installer.Length}}, "sha256": "{{hash}}"}""");
        // Only the manifest URL points at the local server; the installer URL comes from the
        // manifest itself.
        var services = Compose(o => o.ManifestUrl = new Uri(server.Address, "manifest.json"));

        var update = await services.GetRequiredService<IUpdateProvider>().GetLatestAsync();
        var progress = new ProgressReports();
        var file = await services.GetRequiredService<IUpdateDownloadService>().DownloadAsync(update, progress, default);

        Assert.Equal(new Version(1, 2, 0), update.Version);
        Assert.Equal(installer, File.ReadAllBytes(file.FullName));
        // Downloads land in an Updates folder inside the data folder.
        Assert.StartsWith(DataFile("Updates"), file.FullName);
        // The last progress report covers the whole file at 100 percent.
        Assert.Equal(installer.Length, progress[^1].BytesReceived);
        Assert.Equal(100, progress[^1].Percentage);

        // The script needs execute permission before it can be started.
        File.SetUnixFileMode(file.FullName, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        services.GetRequiredService<IUpdateInstaller>().Install(file);
        var marker = Path.Combine(file.DirectoryName!, "installed.txt");
        // Install does not wait for the installer, so the test polls for the marker for up to
        // about ten seconds.
        for (var i = 0; i < 100 && !File.Exists(marker); i++)
            await Task.Delay(100);
        Assert.True(File.Exists(marker));

        // Removing the good download leaves only the marker, so the next check shows whether a
        // rejected file is left behind.
        File.Delete(file.FullName);
        // With a wrong hash the download throws, and the folder afterwards holds only the marker,
        // so the mismatched file was deleted.
        await Assert.ThrowsAsync<UpdateHashMismatchException>(() =>
            services.GetRequiredService<IUpdateDownloadService>().DownloadAsync(update with { Sha256 = "00" }, progress, default));
        Assert.Equal(["installed.txt"], Directory.GetFiles(file.DirectoryName!).Select(Path.GetFileName));
    }

    [Fact]
    public async Task JournalAndDiagnostics_WriteTheirFilesInTheDataFolder()
    {
        var services = Compose();

        await services.GetRequiredService<IApplicationJournal>().AppendAsync("correction applied");
        var snapshot = await services.GetRequiredService<IInputDiagnosticsSnapshotWriter>()
            .WriteAsync(TextSnapshot.FromText("ghbdtn", DateTimeOffset.Now));

        // Only the tail is checked: the message follows a space and ends with a newline, and the
        // prefix before it is left open.
        Assert.EndsWith(" correction applied" + Environment.NewLine, File.ReadAllText(DataFile("journal.log")));
        Assert.StartsWith(DataFile("Diagnostics"), snapshot.FullName);
        // The snapshot is indented JSON with the text under a "text" property.
        Assert.Contains("\"text\": \"ghbdtn\"", File.ReadAllText(snapshot.FullName));
    }

    /// <summary>
    /// Each row gives the expected path result and the expected bare-name result; null means the
    /// value is rejected. Forward slashes become backslashes and surrounding spaces are trimmed,
    /// UNC paths are kept, bare names are only names, and relative paths, folder paths and invalid
    /// characters are rejected by both.
    /// </summary>
    [Theory]
    [InlineData(@" C:/Tools/app.exe ", @"C:\Tools\app.exe", null)]
    [InlineData(@"\\server\share\app.exe", @"\\server\share\app.exe", null)]
    [InlineData(" notepad.exe ", null, "notepad.exe")]
    [InlineData(@"Tools\app.exe", null, null)]
    [InlineData(@"C:\Tools\", null, null)]
    [InlineData(@"C:\Tools\a|b.exe", null, null)]
    [InlineData("a?.exe", null, null)]
    public void Canonicalizer_AcceptsFullPathsAndBareNames(string value, string? path, string? name)
    {
        Assert.Equal(path, ApplicationIdentityCanonicalizer.TryCanonicalizePath(value));
        Assert.Equal(name, ApplicationIdentityCanonicalizer.TryCanonicalizeExecutableName(value));
    }

    private sealed class TestHotkeyManager : IHotkeyManager
    {
        public Dictionary<int, HotkeyDescriptor> Registered { get; } = [];
        public int Refused { get; set; }

        public event EventHandler<HotkeyTriggeredEventArgs>? HotkeyTriggered;

        /// <summary>
        /// Throwing inside the key argument stops Add for the refused id; Refused defaults to 0,
        /// and the tests use ids from 1, so nothing is refused unless a test sets it.
        /// </summary>
        public void Register(HotkeyDescriptor descriptor) =>
            Registered.Add(descriptor.Id == Refused ? throw new InvalidOperationException("taken") : descriptor.Id, descriptor);

        public void Unregister(int id) => Registered.Remove(id);

        /// <summary>
        /// Unknown ids still raise the event with a placeholder descriptor that has zero modifiers
        /// and key, so the hotkey service itself has to ignore ids it does not know.
        /// </summary>
        public void Press(int id) =>
            HotkeyTriggered?.Invoke(this, new(Registered.GetValueOrDefault(id) ?? new HotkeyDescriptor(id, 0, 0)));
    }

    /// <summary>
    /// Report adds synchronously and in order, so the test can read the last report right after
    /// DownloadAsync returns.
    /// </summary>
    private sealed class ProgressReports : List<UpdateDownloadProgress>, IProgress<UpdateDownloadProgress>
    {
        public void Report(UpdateDownloadProgress value) => Add(value);
    }

    /// <summary>Serves <see cref="Files"/> over HTTP on 127.0.0.1.</summary>
    private sealed class FileServer : IDisposable
    {
        private readonly HttpListener _listener = new();

        public FileServer()
        {
            // Binding port 0 lets the system pick a free port, which the listener then takes over
            // after the probe stops.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = new Uri($"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
            probe.Stop();
            _listener.Prefixes.Add(Address.ToString());
            _listener.Start();
            // The serving loop runs in the background and ends once Dispose closes the listener.
            _ = Task.Run(ServeAsync);
        }

        public Uri Address { get; }
        public Dictionary<string, byte[]> Files { get; } = [];

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                // A path missing from Files throws here instead of returning 404.
                var body = Files[context.Request.Url!.AbsolutePath];
                // The length is set before the body is written so the client reads exactly that
                // many bytes.
                context.Response.ContentLength64 = body.Length;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
