namespace Prinolin.Application.Exclusions;

/// <summary>
/// Brings application identities to one form. Identities are Windows paths (<c>C:\Tools\app.exe</c>)
/// or executable names (<c>notepad</c>); both '\' and '/' count as separators on every OS.
/// </summary>
public static class ApplicationIdentityCanonicalizer
{
    private static readonly char[] Separators = ['\\', '/'];
    private static readonly char[] InvalidNameChars = ['<', '>', ':', '"', '|', '?', '*'];

    /// <summary>
    /// A full path to a file (drive or UNC root) with '\' separators; null for a relative path,
    /// a folder or a path with characters Windows does not allow.
    /// </summary>
    public static string? TryCanonicalizePath(string value)
    {
        var path = value.Trim().Replace('/', '\\');
        var isDrivePath = path.Length > 3 && char.IsAsciiLetter(path[0]) && path[1] == ':' && path[2] == '\\';
        var isUncPath = path.Length > 2 && path.StartsWith(@"\\", StringComparison.Ordinal);

        if ((!isDrivePath && !isUncPath) || path.IndexOfAny(InvalidNameChars, 2) >= 0 || path.EndsWith('\\'))
            return null;

        return path;
    }

    /// <summary>A bare executable name; null when blank, when it holds a folder or an invalid character.</summary>
    public static string? TryCanonicalizeExecutableName(string value)
    {
        var name = value.Trim();
        return name.Length == 0 || name.IndexOfAny(Separators) >= 0 || name.IndexOfAny(InvalidNameChars) >= 0
            ? null
            : name;
    }

    public static string? GetFileNameWithoutExtension(string value)
    {
        var name = Path.GetFileNameWithoutExtension(value.Replace('\\', '/'));
        return name.Length == 0 ? null : name;
    }

    public static bool HasExtension(string value) => Path.HasExtension(value.Replace('\\', '/'));
}
