/*
 * Reuses the generic transaction cleanup for Deposit records and supplies only the "Deposit" group
 * name.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.TxnDel;
using QuickbooksLib;

namespace QBSync.Operations
{
	public class DepositCleanupOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : TxnCleanupOperation<Deposit>(quickbooksContext, api, syncRepository)
	{
		public override string Group =>
			"Deposit";
	}
}
