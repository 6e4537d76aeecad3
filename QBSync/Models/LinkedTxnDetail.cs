using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one row of [dbo].[linkedtxndetail] through RepoDb. No property is marked [Primary].
/// </summary>
[Map("[dbo].[linkedtxndetail]")]
public class LinkedTxnDetail
{
	public string? TxnID { get; set; }
	public string? TxnType { get; set; }
	public DateTime? TxnDate { get; set; }
	public string? RefNumber { get; set; }
	public string? LinkType { get; set; }
	public decimal? Amount { get; set; }
	public string? IDKEY { get; set; }
}
