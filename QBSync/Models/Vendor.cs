using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one row of [dbo].[vendor] through RepoDb, keyed by ListID. Every column is nullable, so an
/// unset flag such as IsActive reads as null rather than false.
/// </summary>
[Map("[dbo].[vendor]")]
public class Vendor
{
	[Primary]
	public string? ListID { get; set; }
	public DateTime? TimeCreated { get; set; }
	public DateTime? TimeModified { get; set; }
	public string? EditSequence { get; set; }
	public string? Name { get; set; }
	public bool? IsActive { get; set; }
	public string? CompanyName { get; set; }
	/// <summary>
	/// The address is flattened into one column per part, so each part is read and written as its
	/// own field.
	/// </summary>
	public string? VendorAddress_Addr1 { get; set; }
	public string? VendorAddress_Addr2 { get; set; }
	public string? VendorAddress_Addr3 { get; set; }
	public string? VendorAddress_City { get; set; }
	public string? VendorAddress_State { get; set; }
	public string? VendorAddress_PostalCode { get; set; }
	public string? VendorAddress_Country { get; set; }
	public string? Phone { get; set; }
	public string? Mobile { get; set; }
	public string? VendorTypeRef_ListID { get; set; }
	public string? VendorTypeRef_FullName { get; set; }
	/// <summary>
	/// A nullable bool, so an empty column is kept apart from an explicit false.
	/// </summary>
	public bool? IsVendorEligibleFor1099 { get; set; }
	public decimal? Balance { get; set; }
	public string? PrefillAccountRef_ListID { get; set; }
	public string? PrefillAccountRef_FullName { get; set; }
	public string? CustomField4 { get; set; }
	public string? CustomField5 { get; set; }
	public string? CustomField6 { get; set; }
	public string? Status { get; set; }
}
