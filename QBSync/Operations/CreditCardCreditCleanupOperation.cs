/*
 * Runs the shared transaction cleanup for credit card credits, supplying only the group name;
 * everything else comes from TxnCleanupOperation.
 */
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.TxnDel;
using QuickbooksLib;

namespace QBSync.Operations;

public class CreditCardCreditCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, DAL.IQBSyncRepository syncRepository) : TxnCleanupOperation<CreditCardCredit>(quickbooksContext, api, syncRepository)
{
    public override string Group => "CreditCardCredit";
}
