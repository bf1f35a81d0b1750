namespace Prinolin.Application.Exclusions;

public static class ApplicationExclusionSnapshot
{
    /// <summary>
    /// The key under which a rule is indexed, <c>"{(int)kind}:{canonical value}"</c>;
    /// false when the rule's value has no canonical form.
    /// </summary>
    public static bool TryGetIndexKey(ApplicationExclusionRule rule, out string key)
    {
        ArgumentNullException.ThrowIfNull(rule);

        var canonical = rule.IdentityKind == ApplicationExclusionIdentityKind.Path
            ? ApplicationIdentityCanonicalizer.TryCanonicalizePath(rule.IdentityValue)
            : ApplicationIdentityCanonicalizer.TryCanonicalizeExecutableName(rule.IdentityValue);

        key = canonical is null ? string.Empty : $"{(int)rule.IdentityKind}:{canonical}";
        return canonical is not null;
    }
}
