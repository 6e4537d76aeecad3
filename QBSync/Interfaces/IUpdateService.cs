/*
 * Declares checking for an update, installing one with progress and cancellation, and fetching a
 * nullable pending-update string.
 */
using QBSync.Modules.Update;

namespace QBSync.Interfaces;

public interface IUpdateService
{
    Task<UpdateCheck> CheckAsync(CancellationToken cancellationToken = default);

    Task InstallAsync(UpdateInfo update, IProgress<string>? progress = null, CancellationToken cancellationToken = default);

    string? TakePendingUpdate();
}
