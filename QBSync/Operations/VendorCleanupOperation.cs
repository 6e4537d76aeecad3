/*
 * Binds the shared list cleanup logic in ListCleanupOperation to Vendor records. The only
 * behaviour added here is the "Vendor" group name.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.ListDel;
using QuickbooksLib;

namespace QBSync.Operations;

public class VendorCleanupOperation : ListCleanupOperation<Vendor>
{
    public VendorCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository)
        : base(quickbooksContext, api, syncRepository)
    { }

    public override string Group => "Vendor";
}
