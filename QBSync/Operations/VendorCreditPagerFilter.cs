/*
 * Extends the base query filter for vendor credits by appending IncludeLinkedTxns=true after every
 * element the base filter yields.
 */
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations;

public class VendorCreditPagerFilter : QuickbooksPagerFilter
{
    public override IEnumerable<XElement> GetFilterElements()
    {
        foreach (XElement element in base.GetFilterElements())
        {
            yield return element;
        }

        yield return new XElement("IncludeLinkedTxns", "true");
    }
}
