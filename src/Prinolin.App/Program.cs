/*
 * Builds the service container, loads settings and starts the hotkey service, then reads standard
 * input to its end. Each line is first offered to the hotkey manager as a combination name, and a
 * match is raised as a hotkey press whose action the Triggered handler prints. Any other line is
 * analysed against the current layout, and the corrected text, or the line itself, is printed.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Prinolin.Application.Hotkeys;
using Prinolin.Domain;
using Prinolin.Domain.Decision;
using Prinolin.Infrastructure;
using Prinolin.Infrastructure.Persistence;
using Prinolin.Stubs;

// Each line on standard input is captured text, or the name of a hotkey combination that is pressed.
var hotkeyManager = new StandInHotkeyManager();
// A Trace threshold sends every log message to standard error, which leaves standard output for
// results alone.
await using var services = new ServiceCollection()
    .AddLogging(logging => logging.AddConsole(console => console.LogToStandardErrorThreshold = LogLevel.Trace))
    .AddDomain()
    .AddInfrastructure()
    .AddSingleton<IHotkeyManager>(hotkeyManager)
    .BuildServiceProvider();

await services.GetRequiredService<ISettingsService>().GetAsync();
var hotkeys = services.GetRequiredService<IHotkeyService>();
hotkeys.Triggered += (_, action) => Console.WriteLine(action);
await hotkeys.StartAsync();

var decisions = services.GetRequiredService<ICorrectionDecisionService>();
// The layout is read once, so the loop keeps using it for every line.
var currentLayout = services.GetRequiredService<ILayoutRegistry>().Current;
while (Console.ReadLine() is { } line)
{
    if (hotkeyManager.Press(line))
        continue;

    var decision = decisions.Analyze(TextSnapshot.FromText(line, DateTimeOffset.Now), currentLayout);
    Console.WriteLine(decision.Correction?.CorrectedText ?? line);
}

await hotkeys.StopAsync();
