/*
 * Reads a data extension's name, type and value from a returned element. ListId is never read and
 * stays null, and no return fields are requested.
 */
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
	public class DataExtParser : QuickbooksParser<DataExtModel>
	{
		protected override IEnumerable<string> IncludeRetFields =>
			Enumerable.Empty<string>();

		public override DataExtModel? Parse(XElement ret) =>
			new()
			{
				DataExtName = (string?)ret.Element("DataExtName"),
				DataExtType = (string?)ret.Element("DataExtType"),
				DataExtValue = (string?)ret.Element("DataExtValue"),
			};
	}
}
