using RepoDb.Attributes;

namespace QBSync.Models;

/// <summary>
/// Maps one row of [dbo].[invoicelinedetail] through RepoDb. No property is marked [Primary], and
/// Quantity is a nullable int.
/// </summary>
[Map("[dbo].[invoicelinedetail]")]
public class InvoiceLineDetail
{
	public string? TxnLineID { get; set; }
	public string? ItemRef_ListID { get; set; }
	public string? ItemRef_FullName { get; set; }
	public string? Desc { get; set; }
	public int? Quantity { get; set; }
	public decimal? Rate { get; set; }
	public decimal? Amount { get; set; }
	public string? IDKEY { get; set; }
}
