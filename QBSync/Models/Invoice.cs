using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one header row of [dbo].[invoice] through RepoDb, keyed by TxnID. The customer reference is
/// stored as a ListID and FullName pair, and every amount and flag is nullable.
/// </summary>
[Map("[dbo].[invoice]")]
public class Invoice
{
	[Primary]
    public string? TxnID { get; set; }
    public DateTime? TimeCreated { get; set; }
    public DateTime? TimeModified { get; set; }
    public string? EditSequence { get; set; }
	public int? TxnNumber { get; set; }
	public string? CustomerRef_ListID { get; set; }
	public string? CustomerRef_FullName { get; set; }
	public DateTime? TxnDate { get; set; }
	public string? RefNumber { get; set; }
	public decimal? Subtotal { get; set; }
	/// <summary>
	/// Amount columns use nullable decimal, so a missing value stays null rather than counting as
	/// zero.
	/// </summary>
	public decimal? AppliedAmount { get; set; }
	public decimal? BalanceRemaining { get; set; }
	public bool? IsPaid { get; set; }
	public string? Status { get; set; }
}
