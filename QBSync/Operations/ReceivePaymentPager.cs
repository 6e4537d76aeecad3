/*
 * Pages ReceivePayment records through the base pager, using the "ReceivePayment" prefix and the
 * unextended QuickbooksPagerFilter.
 */
using QuickbooksLib;

namespace QBSync.Operations;

public class ReceivePaymentPager : QuickbooksPager<ReceivePaymentSyncOperation.ReceivePaymentModel, ReceivePaymentParser, QuickbooksPagerFilter>
{
    public ReceivePaymentPager(IQuickbooksContext quickbooksContext)
         : base(quickbooksContext)
    { }

    protected override string Prefix => "ReceivePayment";
}
