using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one row of [dbo].[txnexpenselinedetail] through RepoDb. No property is marked [Primary],
/// and each reference is stored as a ListID and FullName pair.
/// </summary>
[Map("[dbo].[txnexpenselinedetail]")]
public class TxnExpenseLineDetail
{
	public string? TxnLineID { get; set; }
	public string? AccountRef_ListID { get; set; }
	public string? AccountRef_FullName { get; set; }
	public decimal? Amount { get; set; }
	public string? Memo { get; set; }
	public string? CustomerRef_ListID { get; set; }
	public string? CustomerRef_FullName { get; set; }
	public string? ClassRef_ListID { get; set; }
	public string? ClassRef_FullName { get; set; }
	public string? BillableStatus { get; set; }
	public string? IDKEY { get; set; }
}
