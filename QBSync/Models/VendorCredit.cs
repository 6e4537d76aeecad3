using RepoDb.Attributes;

namespace QBSync.Models;

[Map("[dbo].[vendorcredit]")]
public class VendorCredit
{
	/// <summary>
	/// Maps one header row of [dbo].[vendorcredit] through RepoDb, keyed by TxnID. The vendor
	/// reference is stored as a ListID and FullName pair.
	/// </summary>
	[Primary]
	public string? TxnID { get; set; }
	public DateTime? TimeCreated { get; set; }
	public DateTime? TimeModified { get; set; }
	public string? EditSequence { get; set; }
	public int? TxnNumber { get; set; }
	public string? VendorRef_ListID { get; set; }
	public string? VendorRef_FullName { get; set; }
	public DateTime? TxnDate { get; set; }
	public string? RefNumber { get; set; }
	public string? Memo { get; set; }
	public string? Status { get; set; }
}
