/*
 * Maps one row of [dbo].[creditmemolinedetail] through RepoDb. No property is marked [Primary],
 * and every column is nullable.
 */
using RepoDb.Attributes;

namespace QBSync.Models;

[Map("[dbo].[creditmemolinedetail]")]
public class CreditMemoLineDetail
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
