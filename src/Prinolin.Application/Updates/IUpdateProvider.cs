namespace Prinolin.Application.Updates;

public interface IUpdateProvider
{
    /// <summary>Reads the description of the latest release.</summary>
    Task<UpdateInfo> GetLatestAsync(CancellationToken cancellationToken = default);
}
