/*
 * Syncs credit card charges by pulling pages through CreditCardChargePager and posting each
 * non-empty page, mapped to DTOs, to the credit-card-charges endpoint. The do-while fetches at
 * least one page and continues until the pager stops running, so empty pages are skipped without
 * ending the loop.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Modules.Api;
using QBSync.Quickbooks;
using QuickbooksLib;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QBSync.Operations;

public class CreditCardChargeSyncOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
    : QuickbooksOperation<QBSync.Models.CreditCardCharge>(quickbooksContext, api, syncRepository)
{
    public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
    {
        var parser = new CreditCardChargeParser();

        var pagerFilter = GetPagerFilter<QuickbooksPagerFilter>(filter);

        progress.Report("Syncing Credit Card Charges...");

        var pager = new CreditCardChargePager(QuickbooksContext);

        do
        {
            // Cancellation is checked once per page. A fetch already running on the pool thread is
            // not cancelled.
            cancellationToken.ThrowIfCancellationRequested();

            // Next returns the page directly, so it is moved to a pool thread rather than run on
            // the caller's.
            var items = await Task.Run(() =>
                pager.Next(parser, pagerFilter)
            );

            if (items.Any())
            {
                progress.Report($"Saving {items.Count()} Credit Card Charges... Remaining: {pager.RemainingCount}");
                await Api.PostAsync("credit-card-charges", items.Select(i => QbSyncDtoMappings.ToDto(i)), cancellationToken);
            }

        }
        while (pager.IsRunning);
    }

    public override string Group => "CreditCardCharge";

    public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

    public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;
}
