/*
 * Pages through the QuickBooks vendor query by passing the prefix "Vendor" to the shared pager.
 * VendorPagerFilter emits its filter elements in a fixed order. It always asks for ActiveStatus
 * "All" so inactive vendors are returned too, and adds MaxReturned and the modified-date bounds
 * only when they are set.
 */
using System.Linq.Expressions;
using QuickbooksLib;
using System.Xml.Linq;
using QBSync.Models;

namespace QBSync.Operations
{
    public class VendorPager : QuickbooksPager<Vendor, VendorParser,QuickbooksPagerFilter>
	{
		public VendorPager(IQuickbooksContext quickbooksContext) : base(quickbooksContext)
		{
		}

		protected override string Prefix => "Vendor";
	}

	public class VendorPagerFilter : QuickbooksPagerFilter
	{
		public override IEnumerable<XElement> GetFilterElements()
		{
			if (MaxReturned is not null) yield return new XElement("MaxReturned", MaxReturned.Value);
			yield return new XElement("ActiveStatus", "All");
			if (FromModifiedDate is not null) yield return new XElement("FromModifiedDate", FromModifiedDate.Value.ToQBDateTime());
			if (ToModifiedDate is not null) yield return new XElement("ToModifiedDate", ToModifiedDate.Value.ToQBDateTime());
		}
	}

}
