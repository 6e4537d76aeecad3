/*
 * Describes deleted transactions for a QuickBooks query. The filter writes the transaction type
 * and an optional deleted-date window, the pager sends it under the TxnDeleted prefix without
 * paging, and the parser maps each returned element to a TxnDelModel with type, transaction ID and
 * reference number.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations.TxnDel
{
    public class TxnDelFilter : QuickbooksPagerFilter
    {
        public string TxnType { get; set; }
        public override IEnumerable<XElement> GetFilterElements()
        {
            yield return new XElement("TxnDelType", TxnType);
            // The base filter's modified-date bounds act as deletion bounds. The range is added if
            // either is set, and an unset side yields null, which XElement ignores, so only the
            // given bound is written.
            if (FromModifiedDate.HasValue || ToModifiedDate.HasValue)
            {
                yield return new XElement("DeletedDateRangeFilter",
                FromModifiedDate.HasValue ? new XElement("FromDeletedDate", FromModifiedDate.Value.ToQBDateTime()) : null,
                ToModifiedDate.HasValue ? new XElement("ToDeletedDate", ToModifiedDate.Value.ToQBDateTime()) : null);
            }
        }
    }
    public class TxnDelModel
    {
        public string TxnDelType { get; set; }
        public string TxnID { get; set; }
        public string RefNumber { get; set; }
    }
    public class TxnDelPager : QuickbooksPager<TxnDelModel, TxnDelParser, TxnDelFilter>
    {
        public TxnDelPager(IQuickbooksContext quickbooksContext) : base(quickbooksContext) { }
        protected override bool IsPager => false;
        protected override string Prefix => "TxnDeleted";
    }
    public class TxnDelParser : QuickbooksParser<TxnDelModel>
    {
        protected override IEnumerable<string> IncludeRetFields => new string[]
        {
            nameof(TxnDelModel.TxnDelType),
            nameof(TxnDelModel.TxnID),
            nameof(TxnDelModel.RefNumber)
        };
        public override TxnDelModel Parse(XElement ret)
        {
            return new TxnDelModel
            {
                TxnDelType = (string)ret.Element(nameof(TxnDelModel.TxnDelType)),
                TxnID = (string)ret.Element(nameof(TxnDelModel.TxnID)),
                RefNumber = (string)ret.Element(nameof(TxnDelModel.RefNumber)),
            };
        }
    }
}
