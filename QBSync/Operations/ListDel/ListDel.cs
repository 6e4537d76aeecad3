/*
 * Describes deleted list records for a QuickBooks query. The filter writes the list type and an
 * optional deleted-date window, the pager sends it under the ListDeleted prefix without paging,
 * and the parser turns each returned element into a ListDelModel holding type, ID and full name.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations.ListDel
{
    public class ListDelFilter : QuickbooksPagerFilter
    {
        public string ListType { get; set; }
        public override IEnumerable<XElement> GetFilterElements()
        {
            yield return new XElement("ListDelType", ListType);
            // The inherited modified-date bounds serve as deletion bounds here. The range element
            // is sent when either bound is set, and a missing bound becomes null, which XElement
            // skips, so only FromDeletedDate appears when just the start is given.
            if (FromModifiedDate.HasValue || ToModifiedDate.HasValue)
            {
                yield return new XElement("DeletedDateRangeFilter",
                FromModifiedDate.HasValue ? new XElement("FromDeletedDate", FromModifiedDate.Value.ToQBDateTime()) : null,
                ToModifiedDate.HasValue ? new XElement("ToDeletedDate", ToModifiedDate.Value.ToQBDateTime()) : null);
            }
        }
    }
    public class ListDelModel
    {
        public string ListDelType { get; set; }
        public string ListID { get; set; }
        public string FullName { get; set; }
    }
    public class ListDelPager : QuickbooksPager<ListDelModel, ListDelParser, ListDelFilter>
    {
        public ListDelPager(IQuickbooksContext quickbooksContext) : base(quickbooksContext) { }
        protected override bool IsPager => false;
        protected override string Prefix => "ListDeleted";
    }
    public class ListDelParser : QuickbooksParser<ListDelModel>
    {
        protected override IEnumerable<string> IncludeRetFields => new string[]
        {
            nameof(ListDelModel.ListDelType),
            nameof(ListDelModel.ListID),
            nameof(ListDelModel.FullName)
        };
        public override ListDelModel Parse(XElement ret)
        {
            return new ListDelModel
            {
                ListDelType = (string)ret.Element(nameof(ListDelModel.ListDelType)),
                ListID = (string)ret.Element(nameof(ListDelModel.ListID)),
                FullName = (string)ret.Element(nameof(ListDelModel.FullName)),
            };
        }
    }
}
