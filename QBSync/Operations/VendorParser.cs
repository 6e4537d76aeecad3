/*
 * Maps a VendorRet element onto a flat Vendor. Nested address and reference elements become
 * prefixed properties, and three named data extensions fill CustomField4 through CustomField6.
 * IncludeRetFields lists the elements a request asks QuickBooks to return. Parse reads those same
 * elements, and any element that is absent yields null.
 */
using QuickbooksLib;
using System.Xml.Linq;
using QBSync.Models;

namespace QBSync.Operations
{
    public class VendorParser : QuickbooksParser<Vendor>
    {
        protected override IEnumerable<string> IncludeRetFields { get; } = new[]
        {
            "ListID",
            "EditSequence",
            "TimeCreated",
            "TimeModified",
            "Name",
            "CompanyName",
            "IsActive",
            "VendorAddress",
            "Phone",
            "AdditionalContactRef",
            "Balance",
            "VendorTypeRef",
            "PrefillAccountRef",
            "IsVendorEligibleFor1099",
            "DataExtRet"
        };

        public override Vendor Parse(XElement ret)
        {
            var vendorAddress = ret.Element("VendorAddress");
            var prefillAccountRef = ret.Element("PrefillAccountRef");
            var vendorTypeRef = ret.Element("VendorTypeRef");
            // All AdditionalContactRef elements are collected, and Mobile takes the ContactValue
            // of the first one whose ContactName is "Mobile". It is null when there is none.
            var additionalContactRef = ret.Descendants("AdditionalContactRef");
            // Data extensions are collected as name/value pairs. Each custom field takes the first
            // pair with its name, so duplicates after the first are ignored and a missing name
            // gives null.
            var dataExtRets = ret.Descendants("DataExtRet")
                .Select(i => new
                {
                    Name = (string?)i.Element("DataExtName"),
                    Value = (string?)i.Element("DataExtValue")
                })
                .ToList();
            return new Vendor
            {
                ListID = (string)ret.Element("ListID"),
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                Name = (string?)ret.Element("Name"),
                CompanyName = (string?)ret.Element("CompanyName"),
                IsActive = (bool?)ret.Element("IsActive"),
                VendorAddress_Addr1 = (string?)vendorAddress?.Element("Addr1"),
                VendorAddress_Addr2 = (string?)vendorAddress?.Element("Addr2"),
                VendorAddress_Addr3 = (string?)vendorAddress?.Element("Addr3"),
                VendorAddress_City = (string?)vendorAddress?.Element("City"),
                VendorAddress_State = (string?)vendorAddress?.Element("State"),
                VendorAddress_PostalCode = (string?)vendorAddress?.Element("PostalCode"),
                VendorAddress_Country = (string?)vendorAddress?.Element("Country"),
                Phone = (string?)ret.Element("Phone"),
                Mobile = additionalContactRef?.Select(i => new
                    {
                        ContactName = (string?)i.Element("ContactName"),
                        ContactValue = (string?)i.Element("ContactValue"),
                    })
                    ?.FirstOrDefault(i => i.ContactName == "Mobile")
                    ?.ContactValue,
                Balance = (decimal?)ret.Element("Balance"),
                VendorTypeRef_ListID = (string?)vendorTypeRef?.Element("ListID"),
                VendorTypeRef_FullName = (string?)vendorTypeRef?.Element("FullName"),
                PrefillAccountRef_ListID = (string?)prefillAccountRef?.Element("ListID"),
                PrefillAccountRef_FullName = (string?)prefillAccountRef?.Element("FullName"),
                IsVendorEligibleFor1099 = (bool?)ret.Element("IsVendorEligibleFor1099"),
                CustomField4 = dataExtRets?.FirstOrDefault(i => i.Name is "Entry Method")?.Value,
                CustomField5 = dataExtRets?.FirstOrDefault(i => i.Name is "New from Database")?.Value,
                CustomField6 = dataExtRets?.FirstOrDefault(i => i.Name is "PersonId")?.Value,
            };
        }

        /// <summary>
        /// Adds an OwnerID element with value "0" alongside the parser's other request elements.
        /// </summary>
        public override IEnumerable<XElement> GetExtraElements()
        {
            yield return new XElement("OwnerID", "0");
        }
    }
}
