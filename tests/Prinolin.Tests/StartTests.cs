/*
 * Runs the built app as a separate dotnet process with its own data folder, sends a line of text
 * and a hotkey name on standard input, and checks the output, the exit code, the log on standard
 * error and the settings file.
 */
using System.Diagnostics;

namespace Prinolin.Tests;

public sealed class StartTests
{
    [Fact]
    public async Task Start_CorrectsEachLine_AndKeepsTheSettingsFile()
    {
        var root = Directory.CreateTempSubdirectory("prinolin-start-").FullName;
        var data = Path.Combine(root, "data");
        var start = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "Prinolin.App.dll")])
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            Environment = { ["XDG_DATA_HOME"] = data },
        };

        using var program = Process.Start(start)!;
        await program.StandardInput.WriteAsync("ghbdtn vbh\nCtrl+Alt+Pause\n");
        program.StandardInput.Close();
        // Standard error is read concurrently with standard output, so a full error pipe cannot
        // stall the process while output is awaited.
        var errors = program.StandardError.ReadToEndAsync();
        var output = await program.StandardOutput.ReadToEndAsync();
        await program.WaitForExitAsync();

        Assert.Equal(0, program.ExitCode);
        // The text line comes back corrected and the hotkey name is answered with its action name.
        Assert.Equal(["привет мир", "PauseResume"], output.Split('\n', StringSplitOptions.RemoveEmptyEntries));
        Assert.Contains("Hotkeys stopped", await errors);
        Assert.True(File.Exists(Path.Combine(data, "Prinolin", "settings.json")));
        Directory.Delete(root, recursive: true);
    }
}
