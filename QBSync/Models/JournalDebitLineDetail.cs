using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one row of [dbo].[journaldebitlinedetail] through RepoDb. It has the same columns as
/// JournalCreditLineDetail, and no property is marked [Primary].
/// </summary>
[Map("[dbo].[journaldebitlinedetail]")]
public class JournalDebitLineDetail
{
	public string? TxnLineID { get; set; }
	public string? AccountRef_ListID { get; set; }
	public string? AccountRef_FullName { get; set; }
	public decimal? Amount { get; set; }
	public string? Memo { get; set; }
	public string? EntityRef_ListID { get; set; }
	public string? EntityRef_FullName { get; set; }
	public string? ClassRef_ListID { get; set; }
	public string? ClassRef_FullName { get; set; }
	public string? BillableStatus { get; set; }
	public string? IDKEY { get; set; }
}
