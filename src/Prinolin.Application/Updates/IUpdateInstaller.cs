namespace Prinolin.Application.Updates;

public interface IUpdateInstaller
{
    /// <summary>Starts a downloaded and verified installer.</summary>
    void Install(FileInfo installer);
}
