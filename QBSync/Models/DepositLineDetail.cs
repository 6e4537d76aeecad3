using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one row of [dbo].[depositlinedetail] through RepoDb. It has no [Primary] property, and it
/// carries TxnID and TxnType along with its own TxnLineID.
/// </summary>
[Map("[dbo].[depositlinedetail]")]
public class DepositLineDetail
{
	public string? TxnType { get; set; }
	public string? TxnID { get; set; }
	public string? TxnLineID { get; set; }
	public string? PaymentTxnLineID { get; set; }
	public string? EntityRef_ListID { get; set; }
	public string? EntityRef_FullName { get; set; }
	public string? AccountRef_ListID { get; set; }
	public string? AccountRef_FullName { get; set; }
	public string? Memo { get; set; }
	public decimal? Amount { get; set; }
	public string? IDKEY { get; set; }
}
