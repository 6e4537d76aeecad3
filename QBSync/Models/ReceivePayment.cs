using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one header row of [dbo].[receivepayment] through RepoDb, keyed by TxnID. Every column is
/// nullable, including TotalAmount.
/// </summary>
[Map("[dbo].[receivepayment]")]
public class ReceivePayment
{
	[Primary]
    public string? TxnID { get; set; }
    public DateTime? TimeCreated { get; set; }
    public DateTime? TimeModified { get; set; }
    public string? EditSequence { get; set; }
	public int? TxnNumber { get; set; }
	public DateTime? TxnDate { get; set; }
	public string? RefNumber { get; set; }
	public decimal? TotalAmount { get; set; }
	public string? Status { get; set; }
}
