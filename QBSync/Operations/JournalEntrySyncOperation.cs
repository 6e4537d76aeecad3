/*
 * Pulls journal entries from the QuickBooks context page by page and posts each page to the
 * "journal-entries" API endpoint. RunAsync pairs a JournalEntryParser with a filter built from the
 * caller's OperationFilter. It then loops on one JournalEntryPager, which keeps the paging state
 * between Next calls. Each batch item is mapped to a DTO with its debit and credit lines attached
 * before posting.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Quickbooks;
using QBSync.Modules.Api;
using QuickbooksLib;

namespace QBSync.Operations;

public class JournalEntrySyncOperation : QuickbooksOperation<JournalEntrySyncOperation.JournalEntryModel>
{
    public JournalEntrySyncOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
        : base(quickbooksContext, api, syncRepository)
    { }

    public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
    {
        JournalEntryParser parser = new JournalEntryParser();
        JournalEntryPagerFilter pagerFilter = GetPagerFilter<JournalEntryPagerFilter>(filter);

        progress.Report("Syncing Journal Entries...");

        JournalEntryPager pager = new JournalEntryPager(QuickbooksContext);
        do
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Next runs synchronously, so Task.Run moves it to a pool thread and the caller is not
            // blocked while QuickBooks answers.
            var result = await Task.Run(() => pager.Next(parser, pagerFilter));
            // An empty batch skips the post but does not end the loop. Only IsRunning decides when
            // to stop.
            if (result.Any())
            {
                progress.Report($"Saving {result.Count()} Journal Entries... Remaining: {pager.RemainingCount}");

                await Api.PostAsync("journal-entries",
                    result.Select(i =>
                    {
                        var dto = QbSyncDtoMappings.ToDto(i.JournalEntry);
                        dto.DebitLines = i.DebitLines.Select(l => QbSyncDtoMappings.ToDto(l)).ToList();
                        dto.CreditLines = i.CreditLines.Select(l => QbSyncDtoMappings.ToDto(l)).ToList();
                        return dto;
                    }),
                    cancellationToken);
            }
        } while (pager.IsRunning);
    }

    protected override int MaxReturnCount => 25;

    public override string Group => "JournalEntry";

    public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

    public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;
    public class JournalEntryModel
    {
        public JournalEntry JournalEntry { get; set; }
        public List<JournalDebitLineDetail> DebitLines { get; set; }
        public List<JournalCreditLineDetail> CreditLines { get; set; }
    }
}
