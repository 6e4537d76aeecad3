/*
 * Pulls vendor credits from the QuickBooks context page by page and posts each page to the
 * "vendor-credits" API endpoint. RunAsync pairs a VendorCreditParser with a filter built from the
 * caller's OperationFilter. One VendorCreditPager keeps the paging state between Next calls until
 * IsRunning turns false. Each credit is mapped to a DTO with its linked transactions attached
 * before posting.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Quickbooks;
using QBSync.Modules.Api;
using QuickbooksLib;

namespace QBSync.Operations;

public class VendorCreditSyncOperation : QuickbooksOperation<VendorCreditSyncOperation.VendorCreditModel>
{
    public VendorCreditSyncOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
        : base(quickbooksContext, api, syncRepository)
    { }

    public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
    {
        VendorCreditParser parser = new VendorCreditParser();
        VendorCreditPagerFilter pagerFilter = GetPagerFilter<VendorCreditPagerFilter>(filter);
     
        progress.Report("Syncing Vendor Credits...");

        VendorCreditPager pager = new VendorCreditPager(QuickbooksContext);
        do
        {
            // Cancellation is checked before each page, and the Next call itself receives no
            // token.
            cancellationToken.ThrowIfCancellationRequested();
            var result = await Task.Run(() => pager.Next(parser, pagerFilter));
            if (result.Any())
            {
                progress.Report($"Saving {result.Count()} Vendor Credits... Remaining: {pager.RemainingCount}");

                // Posting happens once per non-empty page, so a failure partway through the run
                // leaves the earlier pages already sent.
                await Api.PostAsync("vendor-credits",
                    result.Select(i =>
                    {
                        var dto = QbSyncDtoMappings.ToDto(i.VendorCredit);
                        dto.LinkedTxns = i.LinkedTxnDetails.Select(l => QbSyncDtoMappings.ToDto(l)).ToList();
                        return dto;
                    }),
                    cancellationToken);
            }
        } while (pager.IsRunning);
    }

    public override string Group => "VendorCredit";

    public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

    public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;
    public class VendorCreditModel
    {
        public VendorCredit VendorCredit { get; set; }
        public List<LinkedTxnDetail> LinkedTxnDetails { get; set; }
    }
}
