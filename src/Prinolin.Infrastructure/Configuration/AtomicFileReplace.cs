namespace Prinolin.Infrastructure.Configuration;

internal static class AtomicFileReplace
{
    /// <summary>
    /// Moves a fully written temporary file over the destination in one rename, so that a reader
    /// finds either the old file or the new one, never a half-written one.
    /// </summary>
    public static void Replace(string tempPath, string destinationPath) =>
        File.Move(tempPath, destinationPath, overwrite: true);
}
