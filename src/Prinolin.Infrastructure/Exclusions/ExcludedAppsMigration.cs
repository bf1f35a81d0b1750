/*
 * Converts the legacy excluded-app strings in the settings into exclusion rules, once. Each entry
 * is tried first as a path, then as an executable name. It is canonicalized, keyed as kind number
 * plus value, and given an Id hashed from Namespace and that key. Entries that fail or whose key
 * already exists are skipped. The result is a new settings record with Version 2 and the migrated
 * flag set.
 */
using Prinolin.Application.Exclusions;
using Prinolin.Infrastructure.Persistence;

namespace Prinolin.Infrastructure.Exclusions;

internal static class ExcludedAppsMigration
{
    internal static readonly Guid Namespace = Guid.Parse("39f3c0a1-0003-5d39-a003-000039030001");

    public static AppSettings MigrateLegacyExcludedApps(AppSettings settings, out int migratedCount)
    {
        migratedCount = 0;
        // With no legacy entries the input is returned as is, and the migrated flag stays unset.
        if (settings.ExcludedAppsMigrated || settings.ExcludedApps.Count == 0) return settings;
        var rules = new List<ApplicationExclusionRule>(settings.ApplicationExclusionRules);
        var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var r in rules)
        {
            if (ApplicationExclusionSnapshot.TryGetIndexKey(r, out var k))
            {
                _ = existing.Add(k);
            }
        }
        foreach (var entry in settings.ExcludedApps)
        {
            if (!TryCreateRule(entry, out var rule, out var canonicalKey)) continue;
            // The set also gains the keys of entries added earlier in this loop, so two legacy
            // entries that canonicalize to the same key yield one rule.
            if (!existing.Add(canonicalKey)) continue;
            rules.Add(rule);
            migratedCount++;
        }
        return settings with { Version = 2, ApplicationExclusionRules = rules, ExcludedAppsMigrated = true };
    }

    private static bool TryCreateRule(string entry, out ApplicationExclusionRule rule, out string canonicalKey)
    {
        rule = null!;
        canonicalKey = string.Empty;
        if (string.IsNullOrWhiteSpace(entry)) return false;
        // A path form wins over a bare name; its display name is the file name without extension.
        var pathCanonical = ApplicationIdentityCanonicalizer.TryCanonicalizePath(entry);
        if (pathCanonical is not null)
        {
            var display = ApplicationIdentityCanonicalizer.GetFileNameWithoutExtension(pathCanonical) ?? string.Empty;
            return Finish(ApplicationExclusionIdentityKind.Path, pathCanonical, display, out rule, out canonicalKey);
        }

        var nameCanonical = ApplicationIdentityCanonicalizer.TryCanonicalizeExecutableName(entry);
        if (nameCanonical is null) return false;
        if (!ApplicationIdentityCanonicalizer.HasExtension(nameCanonical))
        {
            // A name without an extension is treated as an executable, so an entry like notepad is
            // stored and keyed with .exe appended.
            nameCanonical += ".exe";
        }
        var displayName = ApplicationIdentityCanonicalizer.GetFileNameWithoutExtension(nameCanonical) ?? string.Empty;
        return Finish(ApplicationExclusionIdentityKind.Executable, nameCanonical, displayName, out rule, out canonicalKey);
    }

    private static bool Finish(ApplicationExclusionIdentityKind kind, string canonicalValue, string displayName,
        out ApplicationExclusionRule rule, out string canonicalKey)
    {
        canonicalKey = $"{(int)kind}:{canonicalValue}";
        rule = new ApplicationExclusionRule
        {
            Id = DeterministicGuid.ForName(Namespace, canonicalKey),
            IdentityKind = kind,
            IdentityValue = canonicalValue,
            DisplayName = displayName,
            Description = null,
            IsEnabled = true,
            CreatedAt = DateTimeOffset.UnixEpoch,
            UpdatedAt = DateTimeOffset.UnixEpoch,
        };
        return true;
    }
}
