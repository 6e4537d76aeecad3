/*
 * Syncs QuickBooks deposits to the sync API. DepositParser turns each deposit return element into
 * a DepositModel that holds the header and its lines, and every line is keyed back to the
 * deposit's TxnID. DepositSyncOperation.RunAsync drives a DepositPager one page at a time and
 * parses each page with one shared parser instance. It then maps headers and lines to DTOs and
 * posts each non-empty page to the deposits endpoint. Paging goes on until the pager stops
 * reporting IsRunning, and cancellation is checked before each page is fetched.
 */
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Modules.Api;
using QBSync.Quickbooks;

using QuickbooksLib;

using System.Xml.Linq;

using static QBSync.Operations.DepositSyncOperation;

namespace QBSync.Operations;

public class DepositParser : QuickbooksParser<DepositModel>
{
    protected override IEnumerable<string> IncludeRetFields => [
            "TxnID",
            "EditSequence",
            "TimeCreated",
            "TimeModified",
            "TxnDate",
            "TxnNumber",
            "Memo",
            "DepositTotal",
            "DepositLineRet"
        ];

    public override DepositModel Parse(XElement ret)
    {
        // Read once so that every line below can carry the parent TxnID in IDKEY; the explicit
        // string conversion yields null when the element is absent.
        var txnId = (string)ret.Element("TxnID");
        var customerRef = ret.Element("CustomerRef");

        // The nullable conversions leave a header field null when its element is missing; an
        // element that is present but whose text is not valid XML for the target type makes the
        // conversion throw.
        return new DepositModel
        {
            Deposit = new()
            {
                TxnID = txnId,
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                TxnDate = (DateTime?)ret.Element("TxnDate"),
                TxnNumber = (int?)ret.Element("TxnNumber"),
                Memo = (string)ret.Element("Memo"),
                DepositTotal = (decimal?)ret.Element("DepositTotal"),
            },
            DepositLines = ret.Descendants("DepositLineRet")
                .Select(line => new
                {
                    line,
                    entityRef = line.Element("EntityRef")
                })
                .Select(a => new
                {
                    a.line,
                    a.entityRef,
                    accountRef = a.line.Element("AccountRef")
                })
                .Select(a => new DepositLineDetail
                {
                    IDKEY = txnId,
                    TxnType = (string)a.line.Element("TxnType"),
                    TxnID = (string)a.line.Element("TxnID"),
                    TxnLineID = (string)a.line.Element("TxnLineID"),
                    PaymentTxnLineID = (string)a.line.Element("PaymentTxnLineID"),

                    EntityRef_ListID = (string)a.entityRef?.Element("ListID"),
                    EntityRef_FullName = (string)a.entityRef?.Element("FullName"),

                    AccountRef_ListID = (string)a.accountRef?.Element("ListID"),
                    AccountRef_FullName = (string)a.accountRef?.Element("FullName"),

                    Amount = (decimal?)a.line.Element("Amount"),
                    Memo = (string)a.line.Element("Memo"),
                })
                .ToList()
        };
    }
}

public class DepositSyncOperation(
    IQuickbooksContext quickbooksContext,
    IQbSyncApiClient api,
    QBSync.DAL.IQBSyncRepository syncRepository) : QuickbooksOperation<DepositModel>(quickbooksContext, api, syncRepository)
{
    public class DepositModel
    {
        public QBSync.Models.Deposit Deposit { get; set; }

        public List<QBSync.Models.DepositLineDetail> DepositLines { get; set; }
    }


    public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
    {
        var parser = new DepositParser();

        var pagerFilter = GetPagerFilter<QuickbooksPagerFilter>(filter);

        progress.Report($"Syncing Deposits...");

        var pager = new DepositPager(QuickbooksContext);
        do
        {
            // Checked before each fetch, so a cancel takes effect between pages, not while a page
            // is already being read or posted.
            cancellationToken.ThrowIfCancellationRequested();

            // Next is synchronous; Task.Run keeps that call off the caller's thread.
            var pageData = await Task.Run(() => pager.Next(parser, pagerFilter));

            // An empty page posts nothing, but the loop still goes on while IsRunning is true.
            if (pageData.Any())
            {
                progress.Report($"Saving {pageData.Count()} Deposits... Remaining: {pager.RemainingCount}");
                // The projection is lazy, so each deposit and its lines are mapped to DTOs as
                // PostAsync enumerates them.
                await Api.PostAsync("deposits", pageData.Select(i =>
                {
                    var dto = QbSyncDtoMappings.ToDto(i.Deposit);
                    dto.Lines = i.DepositLines.Select(l => QbSyncDtoMappings.ToDto(l)).ToList();
                    return dto;
                }), cancellationToken);
            }
        } while (pager.IsRunning);
    }

    public override string Group => "Deposit";
    public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

    public override QuickbooksEntityType EntityType => QuickbooksEntityType.Txn;
}
