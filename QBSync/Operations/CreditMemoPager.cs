/*
 * Pages credit memos out of QuickBooks through the shared generic pager. It gives the pager the
 * "CreditMemo" prefix and a filter that keeps every base filter element and then adds
 * IncludeLinkedTxns set to true.
 */
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
    public class CreditMemoPager : QuickbooksPager<CreditMemoSyncOperation.CreditMemoModel, CreditMemoParser, CreditMemoPagerFilter>
    {
        public CreditMemoPager(IQuickbooksContext quickbooksContext) : base(quickbooksContext) { }

        protected override string Prefix => "CreditMemo";

    }

    public class CreditMemoPagerFilter : QuickbooksPagerFilter
    {
        public override IEnumerable<XElement> GetFilterElements()
        {
            // The base filter elements are yielded first, and the linked-transaction flag follows
            // them, so the parser can fill LinkedTxnDetails.
            foreach (var element in base.GetFilterElements())
                yield return element;

            // include linked txns
            yield return new XElement("IncludeLinkedTxns", "true");
        }
    }
}
