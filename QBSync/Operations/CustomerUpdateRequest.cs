/*
 * Builds the modify request for a set of customers, with one CustomerModRq per customer, sent as a
 * Mod request under the "Customer" prefix.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
	public class CustomerUpdateRequest(IQuickbooksContext quickbooksContext, CustomerParser parser) : QuickbooksRequest<Customer, CustomerParser>(quickbooksContext, parser)
	{
		protected override string GetRequest(IEnumerable<Customer> entities)
		{
			// The counter gives request IDs 1, 2, 3 and so on, in the order the customers are
			// enumerated, which lets each response be tied back to its request.
			var requestId = 0;
			// ListID, EditSequence and Name are always written. The optional fields become null
			// when unset, and XElement skips null content, so those fields are left out of the
			// request entirely.
			var requests = entities.Select(customer => new XElement("CustomerModRq",
				new XAttribute("requestID", ++requestId),
				new XElement("CustomerMod",
					new XElement("ListID", customer.ListID),
					new XElement("EditSequence", customer.EditSequence),
					new XElement("Name", customer.Name),
					customer.IsActive.HasValue ? new XElement("IsActive", customer.IsActive) : null,
					CustomerHelper.GetParentRef(customer, false),
					customer.CompanyName != null ? new XElement("CompanyName", customer.CompanyName) : null,
					customer.FirstName != null ? new XElement("FirstName", customer.FirstName) : null,
					customer.LastName != null ? new XElement("LastName", customer.LastName) : null
				),
				_parser.GetIncludeRetElements()
			));

			return _quickbooksContext.BuildRequest(requests);
		}

		protected override string Prefix =>
			"Customer";

		protected override QuickbooksRequestType RequestType =>
			QuickbooksRequestType.Mod;
	}
}
