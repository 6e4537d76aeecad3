/*
 * Runs the shared transaction cleanup for credit memos, supplying only the group name; everything
 * else comes from TxnCleanupOperation.
 */
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.TxnDel;
using QuickbooksLib;

namespace QBSync.Operations;

public class CreditMemoCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, DAL.IQBSyncRepository syncRepository) : TxnCleanupOperation<CreditMemo>(quickbooksContext, api, syncRepository)
{
    public override string Group => "CreditMemo";
}
