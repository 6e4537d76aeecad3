/*
 * Pages deposit records out of QuickBooks with DepositParser, giving the base pager the "Deposit"
 * prefix.
 */
using QBSync.Models;
using QuickbooksLib;

namespace QBSync.Operations
{
	public class DepositPager(IQuickbooksContext quickbooksContext) : QuickbooksPager<DepositSyncOperation.DepositModel, DepositParser, QuickbooksPagerFilter>(quickbooksContext)
	{
		protected override string Prefix =>
			"Deposit";
	}
}
