using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one header row of [dbo].[deposit] through RepoDb, keyed by TxnID. All columns, including
/// DepositTotal, are nullable.
/// </summary>
[Map("[dbo].[deposit]")]
public class Deposit
{
	[Primary]
    public string? TxnID { get; set; }
    public DateTime? TimeCreated { get; set; }
    public DateTime? TimeModified { get; set; }
    public string? EditSequence { get; set; }
	public int? TxnNumber { get; set; }
	public DateTime? TxnDate { get; set; }
	public string? Memo { get; set; }
	public decimal? DepositTotal { get; set; }
	public string? Status { get; set; }
}
