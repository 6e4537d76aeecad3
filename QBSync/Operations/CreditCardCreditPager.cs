/*
 * The generic pager is bound here to credit card credits and their parser, and supplies only the
 * CreditCardCredit prefix.
 */
using QBSync.Models;
using QuickbooksLib;

namespace QBSync.Operations;

public class CreditCardCreditPager(IQuickbooksContext quickbooksContext) : QuickbooksPager<CreditCardCredit, CreditCardCreditParser, QuickbooksPagerFilter>(quickbooksContext)
{
    protected override string Prefix => "CreditCardCredit";
}
