/*
 * Turns a batch of vendors into a qbXML VendorAddRq envelope with one numbered request per vendor.
 * Optional values that are null are left out of the XML. VendorHelper supplies the VendorTypeRef
 * element, or nothing when the vendor has no type.
 */
using QuickbooksLib;
using System.Xml.Linq;
using QBSync.Models;

namespace QBSync.Operations
{
    public class VendorCreateRequest : QuickbooksRequest<Vendor, VendorParser>
    {
        public VendorCreateRequest(IQuickbooksContext quickbooksContext, VendorParser parser)
            : base(quickbooksContext, parser)
        {
        }

        protected override string GetRequest(IEnumerable<Vendor> entities)
        {
            // Pre-increment means the first request gets ID 1, the next 2, and so on, in the order
            // the sequence is enumerated.
            var requestId = 0;
            // LINQ to XML skips null content, so each null branch below drops that element
            // entirely. Children appear in the order they are written here.
            var xRequests = entities
                .Select(vendor => new XElement("VendorAddRq",
                    new XAttribute("requestID", ++requestId),
                    new XElement("VendorAdd",
                        new XElement("Name", vendor.Name),
                        vendor.IsActive.HasValue
                            ? new XElement("IsActive", vendor.IsActive)
                            : null,
                        vendor.CompanyName is not null
                            ? new XElement("CompanyName", vendor.CompanyName)
                            : null,
                        new XElement("VendorAddress",
                            vendor.VendorAddress_Addr1 is not null
                                ? new XElement("Addr1", vendor.VendorAddress_Addr1)
                                : null,
                            vendor.VendorAddress_Addr2 is not null
                                ? new XElement("Addr2", vendor.VendorAddress_Addr2)
                                : null,
                            vendor.VendorAddress_Addr3 is not null
                                ? new XElement("Addr3", vendor.VendorAddress_Addr3)
                                : null,
                            vendor.VendorAddress_City is not null
                                ? new XElement("City", vendor.VendorAddress_City)
                                : null,
                            vendor.VendorAddress_State is not null
                                ? new XElement("State", vendor.VendorAddress_State)
                                : null,
                            vendor.VendorAddress_PostalCode is not null
                                ? new XElement("PostalCode", vendor.VendorAddress_PostalCode)
                                : null,
                            vendor.VendorAddress_Country is not null
                                ? new XElement("Country", vendor.VendorAddress_Country)
                                : null
                        ),
                        vendor.Phone is not null
                            ? new XElement("Phone", vendor.Phone)
                            : null,
                        new XElement("AdditionalContactRef",
                            new XElement("ContactName", "Mobile"),
                            new XElement("ContactValue", vendor.Mobile ?? string.Empty)),
                        vendor.GetVendorTypeRef(),
                        vendor.IsVendorEligibleFor1099.HasValue
                            ? new XElement("IsVendorEligibleFor1099", vendor.IsVendorEligibleFor1099)
                            : null
                        ),
                    _parser.GetIncludeRetElements()
                ));

            return _quickbooksContext.BuildRequest(xRequests, false);
        }

        protected override string Prefix => "Vendor";

        protected override QuickbooksRequestType RequestType => QuickbooksRequestType.Add;
    }

	public static class VendorHelper
    {
		/// <summary>
		/// Returns null when both ListID and FullName are null or empty, so the caller's element
		/// drops it. Otherwise ListID is added only when non-empty, while FullName is always
		/// written, and written empty if FullName is null or empty.
		/// </summary>
		public static XElement? GetVendorTypeRef(this Vendor vendor)
        {
            if (string.IsNullOrEmpty(vendor.VendorTypeRef_ListID) &&
                string.IsNullOrEmpty(vendor.VendorTypeRef_FullName))
                return null;

            return new XElement("VendorTypeRef",
				string.IsNullOrEmpty(vendor.VendorTypeRef_ListID) ? null : new XElement("ListID", vendor.VendorTypeRef_ListID),
				new XElement("FullName", vendor.VendorTypeRef_FullName)
			);
        }
    }
}
