/*
 * Syncs QuickBooks invoices to the sync API. RunAsync pages through invoices with InvoicePager and
 * an InvoicePagerFilter and parses each page. It posts each invoice DTO, with its lines and linked
 * transactions, to the invoices endpoint until the pager stops running.
 */
using QBSync.Interfaces;
using QBSync.Modules.Api;
using QBSync.Quickbooks;

using QuickbooksLib;

using static QBSync.Operations.InvoiceSyncOperation;

namespace QBSync.Operations;

public class InvoiceSyncOperation(
    IQuickbooksContext quickbooksContext,
    IQbSyncApiClient api,
    QBSync.DAL.IQBSyncRepository syncRepository) : QuickbooksOperation<InvoiceModel>(quickbooksContext, api, syncRepository)
{
    public class InvoiceModel
    {
        public QBSync.Models.Invoice Invoice { get; set; }

        public List<QBSync.Models.InvoiceLineDetail> InvoiceLines { get; set; }

        public List<QBSync.Models.LinkedTxnDetail> LinkedTxnDetails { get; set; }
    }


    public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
    {
        var parser = new InvoiceParser();

        // The invoice filter type adds the line-item and linked-transaction request elements after
        // the base filter elements.
        var pagerFilter = GetPagerFilter<InvoicePagerFilter>(filter);

        progress.Report($"Syncing Invoices...");

        var pager = new InvoicePager(QuickbooksContext);
        do
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Each Next call runs on a pool thread, and cancellation is seen only between pages.
            var pageData = await Task.Run(() => pager.Next(parser, pagerFilter));

            if (pageData.Any())
            {
                progress.Report($"Saving {pageData.Count()} Invoices... Remaining: {pager.RemainingCount}");
                await Api.PostAsync("invoices", pageData.Select(i =>
                {
                    var dto = QbSyncDtoMappings.ToDto(i.Invoice);
                    // Lines and linked transactions become separate DTO lists on the invoice DTO,
                    // mapped lazily as PostAsync enumerates the page.
                    dto.Lines = i.InvoiceLines.Select(l => QbSyncDtoMappings.ToDto(l)).ToList();
                    dto.LinkedTxns = i.LinkedTxnDetails.Select(l => QbSyncDtoMappings.ToDto(l)).ToList();
                    return dto;
                }), cancellationToken);
            }
        } while (pager.IsRunning);
    }

    public override string Group => "Invoice";
    public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

    public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;
}
