/*
 * Builds the filter elements for a customer page query, in the order yielded. ActiveStatus "All"
 * is always sent, so inactive customers come back too, while the size limit and the modified-date
 * range appear only when set.
 */
using QBSync.Modules.Api;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
	public class CustomerPagerFilter : QuickbooksPagerFilter
	{
		public override IEnumerable<XElement> GetFilterElements()
		{
			if (MaxReturned.HasValue)
				yield return new XElement("MaxReturned", MaxReturned.Value);

			yield return new XElement("ActiveStatus", "All");

			if (FromModifiedDate.HasValue)
				yield return new XElement("FromModifiedDate", FromModifiedDate.Value.ToQBDateTime());

			if (ToModifiedDate.HasValue)
				yield return new XElement("ToModifiedDate", ToModifiedDate.Value.ToQBDateTime());
		}
	}
}
