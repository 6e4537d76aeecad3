/*
 * Syncs checks page by page. CheckPager fetches and parses each page through CheckParser, and each
 * non-empty page is posted to the checks endpoint with every check's linked transactions nested in
 * its DTO. The loop runs at least once and stops only when the pager is no longer running.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Modules.Api;
using QBSync.Quickbooks;
using QuickbooksLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QBSync.Operations;

public class CheckSyncOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
    : QuickbooksOperation<CheckSyncOperation.CheckModel>(quickbooksContext, api, syncRepository)
{
    public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
    {
        var parser = new CheckParser();

        var pagerFilter = GetPagerFilter<CheckPagerFilter>(filter);

        progress.Report("Syncing Checks...");

        var pager = new CheckPager(QuickbooksContext);

        do
        {
            // Cancellation is checked only here, before each page. A page fetch that is already
            // running is not interrupted.
            cancellationToken.ThrowIfCancellationRequested();

            // Next returns the page directly rather than a task, so it is run on a pool thread
            // instead of the caller's.
            var items = await Task.Run(() =>
                pager.Next(parser, pagerFilter)
            );

            // An empty page posts nothing but does not end the loop; only IsRunning does.
            if (items.Any())
            {
                progress.Report($"Saving {items.Count()} Checks... Remaining: {pager.RemainingCount}");
                await Api.PostAsync("checks", items.Select(i =>
                {
                    var dto = QbSyncDtoMappings.ToDto(i.Check);

                    dto.LinkedTxns = i.LinkedTxnDetails
                        .Select(l => QbSyncDtoMappings.ToDto(l))
                        .ToList();

                    return dto;
                }), cancellationToken);
            }

        }
        while (pager.IsRunning);
    }

    public override string Group => "Check";

    public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

    public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;

    public class CheckModel
    {
        public Check Check { get; set; }

        public List<LinkedTxnDetail> LinkedTxnDetails { get; set; }

    }
}
