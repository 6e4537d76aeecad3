/*
 * Pages VendorCredit records through the base pager, using the "VendorCredit" prefix and
 * VendorCreditPagerFilter, which adds linked transactions.
 */
using QuickbooksLib;

namespace QBSync.Operations;

public class VendorCreditPager : QuickbooksPager<VendorCreditSyncOperation.VendorCreditModel, VendorCreditParser, VendorCreditPagerFilter>
{
    public VendorCreditPager(IQuickbooksContext quickbooksContext)
         : base(quickbooksContext)
    { }

    protected override string Prefix => "VendorCredit";
}
