/*
 * Copies credit memos from QuickBooks to the sync API one page at a time. RunAsync builds a parser
 * and a pager filter from the operation filter. It then asks the pager for each next page on a
 * thread-pool thread and posts the returned models to the "credit-memos" endpoint as DTOs, with
 * their lines and linked transactions attached. The loop continues while the pager reports that it
 * is running.
 */
using Autofac;
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Modules.Api;
using QBSync.Quickbooks;
using QBSync.Services.QuickbooksSync;
using QuickbooksLib;
using RepoDb;
using RepoDb.Enumerations;

namespace QBSync.Operations
{
    public class CreditMemoSyncOperation : QuickbooksOperation<CreditMemoSyncOperation.CreditMemoModel>
    {
        public CreditMemoSyncOperation(
            IQuickbooksContext quickbooksContext,
            IQbSyncApiClient api,
            IQBSyncRepository syncRepository
        ) : base(quickbooksContext, api, syncRepository)
        {
        }

        public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
        {
            var parser = new CreditMemoParser();
            var pagerFilter = this.GetPagerFilter<CreditMemoPagerFilter>(filter);

            progress.Report("Syncing Credit Memos...");
            var pager = new CreditMemoPager(this.QuickbooksContext);
            // IsRunning is checked only after each pass, so at least one page is always requested.
            do
            {
                // Cancellation is checked before each page is fetched, and the post also receives
                // the token.
                cancellationToken.ThrowIfCancellationRequested();

                // get models
                var models = await Task.Run(() => pager.Next(parser, pagerFilter));

                // save to database
                if (models.Any())
                {
                    progress.Report($"Saving {models.Count()} Credit Memos... Remaining: {pager.RemainingCount}");

                    // Select builds the DTOs lazily, so each model is mapped only when the
                    // sequence is enumerated.
                    await Api.PostAsync<Modules.Api.Dtos.QbSyncCreditMemoDto>("credit-memos", models.Select(i =>
                    {
                        var dto = i.CreditMemo.ToDto();
                        dto.Lines = i.CreditMemoLines.Select(l => l.ToDto()).ToList();
                        dto.LinkedTxns = i.LinkedTxnDetails.Select(l => l.ToDto()).ToList();
                        return dto;
                    }), cancellationToken);
                }
            }
            while (pager.IsRunning);
        }

        public class CreditMemoModel
        {
            public Models.CreditMemo CreditMemo { get; set; }
            public List<CreditMemoLineDetail> CreditMemoLines { get; set; }
            public List<LinkedTxnDetail> LinkedTxnDetails { get; set; }
        }


        public override string Group => "CreditMemo";
        public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;
        public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;
    }
}
