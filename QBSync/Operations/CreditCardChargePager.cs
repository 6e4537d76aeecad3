/*
 * The generic pager is bound here to credit card charges and their parser, and supplies only the
 * CreditCardCharge prefix.
 */
using QBSync.Models;
using QuickbooksLib;

namespace QBSync.Operations;

public class CreditCardChargePager(IQuickbooksContext quickbooksContext) : QuickbooksPager<CreditCardCharge, CreditCardChargeParser, QuickbooksPagerFilter>(quickbooksContext)
{
    protected override string Prefix => "CreditCardCharge";
}
