/*
 * Pages journal entries from QuickBooks through the journal-entry parser, using a filter that
 * passes on every base filter element and then asks for line items.
 */
using QuickbooksLib;

using System.Xml.Linq;

namespace QBSync.Operations;


public class JournalEntryPager(IQuickbooksContext quickbooksContext)
: QuickbooksPager<JournalEntrySyncOperation.JournalEntryModel, JournalEntryParser, JournalEntryPagerFilter>(quickbooksContext)
{
    protected override string Prefix => "JournalEntry";
}


public class JournalEntryPagerFilter : QuickbooksPagerFilter
{
    public override IEnumerable<XElement> GetFilterElements()
    {
        foreach (var item in base.GetFilterElements())
        {
            yield return item;
        }

        yield return new XElement("IncludeLineItems", "true");
    }
}
