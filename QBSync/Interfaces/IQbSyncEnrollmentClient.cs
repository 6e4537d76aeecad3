/*
 * Declares enrollment with a server URL and code, returning API settings.
 */
using QBSync.Modules.Api;

namespace QBSync.Interfaces;

public interface IQbSyncEnrollmentClient
{
    Task<ApiSettings> EnrollAsync(string serverUrl, string code, CancellationToken ct = default);
}
