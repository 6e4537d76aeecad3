/*
 * Builds one DataExtAddRq for each entity, numbered from 1. Each one attaches the named value to
 * the list record given by ListId, with a fixed OwnerID.
 */
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
	public class DataExtAddRequest(IQuickbooksContext quickbooksContext, DataExtParser parser) : QuickbooksRequest<DataExtModel, DataExtParser>(quickbooksContext, parser)
	{
		protected override string GetRequest(IEnumerable<DataExtModel> entities)
		{
			var requestId = 0;
			var requests = entities.Select(entity => new XElement("DataExtAddRq",
				new XAttribute("requestID", ++requestId),
				new XElement("DataExtAdd",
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
			QuickbooksRequestType.Add;
	}
}
