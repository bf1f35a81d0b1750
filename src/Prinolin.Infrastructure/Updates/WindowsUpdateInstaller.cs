using System.Diagnostics;
using Prinolin.Application.Updates;

namespace Prinolin.Infrastructure.Updates;

/// <summary>Starts the downloaded installer, which takes over the installation.</summary>
public sealed class WindowsUpdateInstaller : IUpdateInstaller
{
    public void Install(FileInfo installer)
    {
        ArgumentNullException.ThrowIfNull(installer);
        using var process = Process.Start(new ProcessStartInfo(installer.FullName) { UseShellExecute = true });
    }
}
