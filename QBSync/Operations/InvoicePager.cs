using QuickbooksLib;

using System.Xml.Linq;

namespace QBSync.Operations;


/// <summary>
/// Pager for invoices; Prefix selects the invoice request and response element names.
/// </summary>
public class InvoicePager(IQuickbooksContext quickbooksContext)
: QuickbooksPager<InvoiceSyncOperation.InvoiceModel, InvoiceParser, InvoicePagerFilter>(quickbooksContext)
{
    protected override string Prefix => "Invoice";
}


public class InvoicePagerFilter : QuickbooksPagerFilter
{
    public override IEnumerable<XElement> GetFilterElements()
    {
        foreach (var item in base.GetFilterElements())
        {
            yield return item;
        }

        // Line items have to be requested explicitly, or the parser finds no invoice lines.
        yield return new XElement("IncludeLineItems", "true");

        // Asks for linked transactions as well, which InvoiceParser reads into LinkedTxnDetails.
        yield return new XElement("IncludeLinkedTxns", "true");
    }
}
