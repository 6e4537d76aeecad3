/*
 * Builds one ListDelRq per customer with ListDelType Customer. It reads the matching ListDelRs
 * elements and hands each one to CustomerDeleteParser, which takes its ListID.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
    public class CustomerDeleteRequest : QuickbooksRequest<Customer, CustomerDeleteParser>
    {
        public CustomerDeleteRequest(IQuickbooksContext quickbooksContext, CustomerDeleteParser parser) : base(quickbooksContext, parser)
        {
        }

        protected override string GetRequest(IEnumerable<Customer> entities)
        {
            // build request
            var requestId = 0;
            // requestID counts up from 1 in batch order as the sequence is enumerated.
            var requests = entities.Select(customer => new XElement("ListDelRq",
                    new XAttribute("requestID", ++requestId),
                    new XElement("ListDelType", "Customer"),
                    new XElement("ListID", customer.ListID)
            ));

            return _quickbooksContext.BuildRequest(requests);
        }

        protected override IEnumerable<QuickbooksResponse<Customer>> GetResponse(string responseXml)
        {
            var response = XDocument.Parse(responseXml);
            // The element name is built from Prefix, RequestType and "Rs": "List", "Del" and "Rs"
            // give ListDelRs. The parser reads ListID directly from that element. statusCode is
            // cast to a non-nullable int, so a response without it throws. ToList parses every
            // response right here.
            return response.Descendants($"{this.Prefix}{this.RequestType}Rs").Select(res => new QuickbooksResponse<Customer>
            {
                RequestId = (int?)res.Attribute("requestID"),
                StatusCode = (int)res.Attribute("statusCode"),
                StatusSeverity = (string?)res.Attribute("statusSeverity"),
                StatusMessage = (string?)res.Attribute("statusMessage"),
                ReturnCount = (int?)res.Attribute("retCount"),
                IteratorRemainingCount = (int?)res.Attribute("iteratorRemainingCount"),
                IteratorId = (string?)res.Attribute("iteratorID"),
                Data = _parser.Parse(res)
            }).ToList();
        }

        protected override string Prefix => "List";

        protected override QuickbooksRequestType RequestType => QuickbooksRequestType.Del;
    }
}
