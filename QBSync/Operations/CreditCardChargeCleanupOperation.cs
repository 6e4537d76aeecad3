/*
 * Runs the shared transaction cleanup for credit card charges, supplying only the group name;
 * everything else comes from TxnCleanupOperation.
 */
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.TxnDel;
using QuickbooksLib;

namespace QBSync.Operations;

public class CreditCardChargeCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, DAL.IQBSyncRepository syncRepository) : TxnCleanupOperation<CreditCardCharge>(quickbooksContext, api, syncRepository)
{
    public override string Group => "CreditCardCharge";
}
