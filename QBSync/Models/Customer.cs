/*
 * Maps one row of [dbo].[customer] through RepoDb, with ListID marked as the primary key. Every
 * property is nullable, so a NULL column reads as null instead of a default value.
 */
using RepoDb.Attributes;

namespace QBSync.Models;

[Map("[dbo].[customer]")]
public class Customer
{
	[Primary]
    public string? ListID { get; set; }
    public DateTime? TimeCreated { get; set; }
    public DateTime? TimeModified { get; set; }
    public string? EditSequence { get; set; }
    public string? Name { get; set; }
	public string? FullName { get; set; }
	public bool? IsActive { get; set; }
	/// <summary>
	/// The parent is held as a pair of columns, one ListID and one FullName, in the same Ref_ style
	/// used across the models.
	/// </summary>
	public string? ParentRef_ListID { get; set; }
	public string? ParentRef_FullName { get; set; }
	public int? Sublevel { get; set; }
	public string? CompanyName { get; set; }
	public string? FirstName { get; set; }
	public string? MiddleName { get; set; }
	public string? LastName { get; set; }
	public string? Status { get; set; }
}
