/*
 * Runs the shared transaction cleanup for invoices and supplies only the group name that the
 * operation reports.
 */
using QBSync.Interfaces;
using QBSync.Operations.TxnDel;

using QuickbooksLib;

namespace QBSync.Operations;

public class InvoiceCleanupOperation(IQuickbooksContext quickbooksContext,
    IQbSyncApiClient api,
    QBSync.DAL.IQBSyncRepository syncRepository) : TxnCleanupOperation<QBSync.Models.Invoice>(quickbooksContext, api, syncRepository)
{
    public override string Group => "Invoice";
}
