using System.Collections.Generic;
using Prinolin.Application.Exclusions;

namespace Prinolin.Infrastructure.Persistence;

/// <summary>
/// Record equality compares the list properties by reference, so two instances holding equal items
/// in separate lists are not equal.
/// </summary>
public sealed record AppSettings
{
    public const int CurrentVersion = 2;

    /// <summary>
    /// Defaults to CurrentVersion, so any instance built without an explicit Version reports the
    /// current schema.
    /// </summary>
    public int Version { get; init; } = CurrentVersion;

    /// <summary>Global auto-correction on/off.</summary>
    public bool IsEnabled { get; init; } = true;

    /// <summary>
    /// Empty by default rather than null, so callers can enumerate without a null check unless null
    /// is assigned explicitly.
    /// </summary>
    public IReadOnlyList<string> ExcludedApps { get; init; } = [];

    /// <summary>True once <see cref="ExcludedApps"/> has been folded into <see cref="ApplicationExclusionRules"/>.</summary>
    public bool ExcludedAppsMigrated { get; init; }

    /// <summary>Per-app mute rules.</summary>
    public IReadOnlyList<ApplicationExclusionRule> ApplicationExclusionRules { get; init; } = [];

    /// <summary>True once <see cref="ApplicationExclusionRules"/> has been seeded with the built-in exclusions.</summary>
    public bool BuiltinExclusionSeedApplied { get; init; }

    public bool AutostartEnabled { get; init; }

    public bool StartMinimized { get; init; }

    public bool NotificationsEnabled { get; init; } = true;

    public bool NotificationSoundEnabled { get; init; }

    public bool CheckUpdatesEnabled { get; init; } = true;

    public bool DarkTheme { get; init; }

    public HotkeySettings Hotkeys { get; init; } = new();

    public bool AutoCorrectionEnabled { get; init; } = true;

    public CorrectionSensitivity Sensitivity { get; init; } = CorrectionSensitivity.Balanced;

    /// <summary>
    /// No range is enforced here, so zero or negative values are accepted.
    /// </summary>
    public int MinWordLength { get; init; } = 3;

    public bool CorrectAfterSpace { get; init; } = true;

    public bool CorrectAfterPunctuation { get; init; } = true;

    public bool SkipNumbers { get; init; } = true;

    public bool SkipUrls { get; init; } = true;

    public bool SkipEmails { get; init; } = true;

    public bool SkipPaths { get; init; } = true;

    public bool SkipCode { get; init; } = true;

    /// <summary>Correct the word before a separator when focus moves.</summary>
    public bool CorrectOnFocusMovingSeparator { get; init; } = true;

    /// <summary>True once sensitivity presets have been migrated.</summary>
    public bool SensitivityPresetsMigrated { get; init; }
}
