/*
 * Declares an API client that posts item batches to a path, claims up to a given number of
 * outbound work items, and reports an outbound result.
 */
using QBSync.Modules.Api.Dtos;

namespace QBSync.Interfaces;

public interface IQbSyncApiClient
{
    Task PostAsync<T>(string path, IEnumerable<T> items, CancellationToken ct = default);

    Task<List<QbSyncOutboundWorkDto>> ClaimOutboundAsync(int max, CancellationToken ct = default);

    Task ReportOutboundAsync(QbSyncOutboundResultDto result, CancellationToken ct = default);
}
