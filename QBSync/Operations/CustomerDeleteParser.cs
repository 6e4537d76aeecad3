/*
 * Reads only the ListID of a list-delete response element into an otherwise empty Customer, and
 * asks for no extra return fields.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
    public class CustomerDeleteParser : QuickbooksParser<Customer>
    {
        protected override IEnumerable<string> IncludeRetFields => Enumerable.Empty<string>();

        public override Customer Parse(XElement ret)
        {
            return new Customer()
            {
                ListID = (string?)ret.Element("ListID"),
            };
        }
    }
}
