/*
 * Binds the shared transaction cleanup logic in TxnCleanupOperation to ReceivePayment records. The
 * only behaviour added here is the "ReceivePayment" group name.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.TxnDel;
using QuickbooksLib;

namespace QBSync.Operations;

public class ReceivePaymentCleanupOperation : TxnCleanupOperation<ReceivePayment>
{
    public ReceivePaymentCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
        : base(quickbooksContext, api, syncRepository)
    { }

    public override string Group => "ReceivePayment";
}
