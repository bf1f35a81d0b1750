/*
 * Adds a fixed set of executable-based exclusion rules to the settings once. Apply copies the
 * current rules, indexes their keys ignoring case, and appends a rule for each executable whose
 * key is not yet present. Each new rule's Id is derived from Namespace and the key. It returns a
 * new settings record with the seed flag set, so later calls return early.
 */
using Prinolin.Application.Exclusions;
using Prinolin.Infrastructure.Persistence;

namespace Prinolin.Infrastructure.Exclusions;

internal static class BuiltinExclusionSeed
{
    /// <summary>
    /// Hashing namespace for built-in rule Ids; changing it changes every seeded Id.
    /// </summary>
    internal static readonly Guid Namespace = Guid.Parse("39f3c0a1-0006-5d39-a006-000033010001");

    internal static readonly IReadOnlyList<(string Executable, string DisplayName)> IncompatibleExecutables =
    [
        ("WindowsTerminal.exe", "Windows Terminal"),
        ("conhost.exe", "Консоль Windows (conhost)"),
        ("cmd.exe", "Командная строка"),
        ("powershell.exe", "Windows PowerShell"),
        ("pwsh.exe", "PowerShell"),
        ("mstsc.exe", "Подключение к удалённому рабочему столу"),
    ];

    public static AppSettings Apply(AppSettings settings, out int seededCount)
    {
        seededCount = 0;
        if (settings.BuiltinExclusionSeedApplied) return settings;
        var rules = new List<ApplicationExclusionRule>(settings.ApplicationExclusionRules);
        var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var r in rules)
        {
            if (ApplicationExclusionSnapshot.TryGetIndexKey(r, out var k))
            {
                _ = existing.Add(k);
            }
        }
        foreach (var (exe, name) in IncompatibleExecutables)
        {
            var canonicalKey = $"{(int)ApplicationExclusionIdentityKind.Executable}:{exe}";
            // Add returns false when an existing rule's index key equals this key ignoring case,
            // so that executable is skipped and not counted.
            if (!existing.Add(canonicalKey)) continue;
            rules.Add(new ApplicationExclusionRule
            {
                Id = DeterministicGuid.ForName(Namespace, canonicalKey),
                IdentityKind = ApplicationExclusionIdentityKind.Executable,
                IdentityValue = exe,
                DisplayName = name,
                Description = "Несовместимо с автозаменой (встроенное правило)",
                IsBuiltin = true,
                IsEnabled = true,
                CreatedAt = DateTimeOffset.UnixEpoch,
                UpdatedAt = DateTimeOffset.UnixEpoch,
            });
            seededCount++;
        }
        // The flag is set even when nothing was added, so a built-in rule the user later deletes
        // is not re-added on the next call.
        return settings with { ApplicationExclusionRules = rules, BuiltinExclusionSeedApplied = true };
    }
}
