/*
 * Builds one ListDelRq per vendor with ListDelType Vendor, and reads the matching ListDelRs
 * responses. Prefix "List" and RequestType Del together name the response element.
 * VendorDeleteParser keeps only the ListID, since a delete response carries no vendor record.
 */
using QuickbooksLib;
using System.Xml.Linq;
using QBSync.Models;

namespace QBSync.Operations
{
    public class VendorDeleteRequest : QuickbooksRequest<Vendor, VendorDeleteParser>
    {
        public VendorDeleteRequest(IQuickbooksContext quickbooksContext, VendorDeleteParser parser) : base(quickbooksContext, parser)
        {
        }

        protected override string GetRequest(IEnumerable<Vendor> entities)
        {
            var requestId = 0;
            var xRequests = entities
                .Select(vendor => new XElement("ListDelRq",
                new XAttribute("requestID", ++requestId),
                new XElement("ListDelType", "Vendor"),
                new XElement("ListID", vendor.ListID)));

            return _quickbooksContext.BuildRequest(xRequests, false);
        }

        /// <summary>
        /// Reads each response element named from Prefix, RequestType and "Rs", for example "List"
        /// + "Del" + "Rs" = "ListDelRs". The explicit int cast throws if a response has no
        /// statusCode attribute. The other attributes become null when absent.
        /// </summary>
        protected override IEnumerable<QuickbooksResponse<Vendor>> GetResponse(string responseXml)
        {
            return XDocument.Parse(responseXml)
                .Descendants($"{Prefix}{RequestType}Rs")
                .Select(res => new QuickbooksResponse<Vendor>
                {
                    RequestId = (int?)res.Attribute("requestID"),
                    StatusCode = (int)res.Attribute("statusCode"),
                    StatusSeverity = (string)res.Attribute("statusSeverity"),
                    StatusMessage = (string)res.Attribute("statusMessage"),
                    ReturnCount = (int?)res.Attribute("retCount"),
                    IteratorRemainingCount = (int?)res.Attribute("iteratorRemainingCount"),
                    IteratorId = (string)res.Attribute("iteratorID"),
                    Data = _parser.Parse(res)
                })
                .ToList();
        }

        protected override string Prefix => "List";

        protected override QuickbooksRequestType RequestType => QuickbooksRequestType.Del;
    }

    public class VendorDeleteParser : QuickbooksParser<Vendor>
    {
        /// <summary>
        /// Delete responses need no include-ret fields, so this list is empty.
        /// </summary>
        protected override IEnumerable<string> IncludeRetFields { get; } = Enumerable.Empty<string>();

        public override Vendor Parse(XElement ret)
        {
            return new Vendor
            {
                ListID = (string)ret.Element("ListID"),
            };
        }
    }
}
