/*
 * Builds one DataExtModRq for each entity, numbered from 1. Each one changes a named value on the
 * list record given by ListId. Apart from the element names and the Mod request type, it matches
 * the add request.
 */
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
	public class DataExtModRequest(IQuickbooksContext quickbooksContext, DataExtParser parser) : QuickbooksRequest<DataExtModel, DataExtParser>(quickbooksContext, parser)
	{
		protected override string GetRequest(IEnumerable<DataExtModel> entities)
		{
			var requestId = 0;
			var requests = entities.Select(entity => new XElement("DataExtModRq",
				new XAttribute("requestID", ++requestId),
				new XElement("DataExtMod",
					new XElement("OwnerID", "0"),
					new XElement("DataExtName", entity.DataExtName),
					new XElement("ListDataExtType", entity.DataExtType),
					new XElement("ListObjRef", new XElement("ListID", entity.ListId)),
					new XElement("DataExtValue", entity.DataExtValue)
				)
			));

			return _quickbooksContext.BuildRequest(requests);
		}

		protected override string Prefix =>
			"DataExt";

		protected override QuickbooksRequestType RequestType =>
			QuickbooksRequestType.Mod;
	}
}
