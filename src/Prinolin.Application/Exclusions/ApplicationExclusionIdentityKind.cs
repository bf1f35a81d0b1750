namespace Prinolin.Application.Exclusions;

/// <summary>How an exclusion rule names its application.</summary>
public enum ApplicationExclusionIdentityKind
{
    /// <summary>A bare executable name such as <c>notepad.exe</c>.</summary>
    Executable,

    /// <summary>A full path such as <c>C:\Tools\app.exe</c>.</summary>
    Path,
}
