/*
 * Turns a returned customer element into a Customer model and lists the fields that such a query
 * should ask for.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
	public class CustomerParser : QuickbooksParser<Customer>
	{
		/// <summary>
		/// Names the fields that requests made with this parser ask QuickBooks to return.
		/// </summary>
		protected override IEnumerable<string> IncludeRetFields =>
			new[]
			{
				"ListID",
				"EditSequence",
				"TimeCreated",
				"TimeModified",
				"Name",
				"FullName",
				"IsActive",
				"CompanyName",
				"FirstName",
				"MiddleName",
				"LastName",
				"ParentRef",
				"Sublevel"
			};

		/// <summary>
		/// Each explicit XElement conversion yields null when the element is missing but throws
		/// FormatException when the text cannot be parsed. A missing ParentRef leaves both parent
		/// fields null, so a top-level customer has no parent values.
		/// </summary>
		public override Customer? Parse(XElement ret)
		{
			var parentRef = ret.Element("ParentRef");
			return new Customer
			{
				ListID             = (string?)ret.Element("ListID"),
				EditSequence       = (string?)ret.Element("EditSequence"),
				TimeCreated        = (DateTime?)ret.Element("TimeCreated"),
				TimeModified       = (DateTime?)ret.Element("TimeModified"),
				Name               = (string?)ret.Element("Name"),
				FullName           = (string?)ret.Element("FullName"),
				IsActive           = (bool?)ret.Element("IsActive"),
				CompanyName        = (string?)ret.Element("CompanyName"),
				FirstName          = (string?)ret.Element("FirstName"),
				MiddleName         = (string?)ret.Element("MiddleName"),
				LastName           = (string?)ret.Element("LastName"),
				ParentRef_ListID   = (string?)parentRef?.Element("ListID"),
				ParentRef_FullName = (string?)parentRef?.Element("FullName"),
				Sublevel           = (int?)ret.Element("Sublevel")
			};
		}
	}
}
