/*
 * Builds the qbXML text for a batch of vendor modifications. It writes one VendorModRq per vendor,
 * carrying the identifying ListID and EditSequence, the name, whichever optional fields are set
 * and the parser's include-return elements. The context's request builder then wraps them all.
 */
using QBSync.Models;
using System.Xml.Linq;
using QuickbooksLib;

namespace QBSync.Operations
{
    public class VendorUpdateRequest : QuickbooksRequest<Vendor, VendorParser>
    {
        public VendorUpdateRequest(IQuickbooksContext quickbooksContext, VendorParser parser) : base(quickbooksContext, parser) { }
        protected override string GetRequest(IEnumerable<Vendor> entities)
        {
            // requestID counts from 1 in enumeration order, so the third vendor gets requestID 3.
            // The counter lives outside the lambda, so each new enumeration of vendorMods
            // continues from its last value.
            var requestId = 0;
            // Optional fields are added only when they hold a value; null XElement content is
            // skipped, so an unset Phone leaves no Phone element rather than an empty one.
            // VendorAddress itself is always written and is empty when every address part is null.
            // Mobile is sent as an AdditionalContactRef named "Mobile".
            var vendorMods = entities.Select(vendor => new XElement("VendorModRq",
                new XAttribute("requestID", ++requestId),
                new XElement("VendorMod",
                new XElement("ListID", vendor.ListID),
                new XElement("EditSequence", vendor.EditSequence),
                new XElement("Name", vendor.Name),
                vendor.IsActive.HasValue ? new XElement("IsActive", vendor.IsActive) : null,
                vendor.CompanyName != null ? new XElement("CompanyName", vendor.CompanyName) : null,
                new XElement("VendorAddress",
                vendor.VendorAddress_Addr1 != null ? new XElement("Addr1", vendor.VendorAddress_Addr1) : null,
                vendor.VendorAddress_Addr2 != null ? new XElement("Addr2", vendor.VendorAddress_Addr2) : null,
                vendor.VendorAddress_Addr3 != null ? new XElement("Addr3", vendor.VendorAddress_Addr3) : null,
                vendor.VendorAddress_City != null ? new XElement("City", vendor.VendorAddress_City) : null,
                vendor.VendorAddress_State != null ? new XElement("State", vendor.VendorAddress_State) : null,
                vendor.VendorAddress_PostalCode != null ? new XElement("PostalCode", vendor.VendorAddress_PostalCode) : null,
                vendor.VendorAddress_Country != null ? new XElement("Country", vendor.VendorAddress_Country) : null),
                vendor.Phone != null ? new XElement("Phone", vendor.Phone) : null,
                vendor.Mobile != null ? new XElement("AdditionalContactRef",
                new XElement("ContactName", "Mobile"),
                new XElement("ContactValue", vendor.Mobile)) : null,
                VendorHelper.GetVendorTypeRef(vendor),
                vendor.IsVendorEligibleFor1099.HasValue ? new XElement("IsVendorEligibleFor1099", vendor.IsVendorEligibleFor1099) : null
                ),
                _parser.GetIncludeRetElements()
                ));
            return QuickbooksExtensions.BuildRequest(_quickbooksContext, vendorMods, false);
        }
        protected override string Prefix => nameof(Vendor);
        protected override QuickbooksRequestType RequestType => QuickbooksRequestType.Mod;
    }
}
