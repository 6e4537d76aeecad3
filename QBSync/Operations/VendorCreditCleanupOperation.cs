/*
 * Binds the shared transaction cleanup logic in TxnCleanupOperation to VendorCredit records. The
 * only behaviour added here is the "VendorCredit" group name.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.TxnDel;
using QuickbooksLib;

namespace QBSync.Operations;

public class VendorCreditCleanupOperation : TxnCleanupOperation<VendorCredit>
{
    public VendorCreditCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
        : base(quickbooksContext, api, syncRepository)
    { }

    public override string Group => "VendorCredit";
}
