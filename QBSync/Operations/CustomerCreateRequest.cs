/*
 * Builds the add request that GetResults sends for a batch of customers. It writes one
 * CustomerAddRq per customer, and each one carries the parser's return-field elements.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
    public class CustomerCreateRequest : QuickbooksRequest<Customer, CustomerParser>
    {
        public CustomerCreateRequest(IQuickbooksContext quickbooksContext, CustomerParser parser) : base(quickbooksContext, parser)
        {
        }

        protected override string GetRequest(IEnumerable<Customer> entities)
        {
            // build request
            var requestId = 0;
            // requestID counts up from 1 in batch order as the sequence is enumerated. Unset
            // optional fields are null, and XElement skips null content, so only Name is always
            // written; IsActive true is written as "true". ParentRef is left out when both its
            // ListID and its FullName are blank.
            var requests = entities.Select(customer => new XElement("CustomerAddRq",
                    new XAttribute("requestID", ++requestId),
                    new XElement("CustomerAdd",
                        new XElement("Name", customer.Name),
                        customer.IsActive != null ? new XElement("IsActive", customer.IsActive) : null,
                        customer.GetParentRef(excludeWhenBlank: true),
                        customer.CompanyName != null ? new XElement("CompanyName", customer.CompanyName) : null,
                        customer.FirstName != null ? new XElement("FirstName", customer.FirstName) : null,
                        customer.LastName != null ? new XElement("LastName", customer.LastName) : null
                    ),
                    _parser.GetIncludeRetElements()
            ));

            return _quickbooksContext.BuildRequest(requests);
        }

        protected override string Prefix => "Customer";

        protected override QuickbooksRequestType RequestType => QuickbooksRequestType.Add;
    }
}
