/*
 * Pages Customer records out of QuickBooks with CustomerParser, giving the base pager "Customer"
 * as its prefix.
 */
using QBSync.Models;
using QuickbooksLib;

namespace QBSync.Operations
{
	public class CustomerPager(IQuickbooksContext quickbooksContext) : QuickbooksPager<Customer, CustomerParser, QuickbooksPagerFilter>(quickbooksContext)
	{
		protected override string Prefix =>
			"Customer";
	}
}
