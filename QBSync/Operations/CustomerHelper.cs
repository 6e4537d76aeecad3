/*
 * Builds a customer's ParentRef element, with ListID only when it is set and with FullName always.
 * When excludeWhenBlank is set and both values are empty, it returns null, which XElement content
 * ignores.
 */
using QBSync.Models;
using System.Xml.Linq;

namespace QBSync.Operations
{
    public static class CustomerHelper
    {
        public static XElement? GetParentRef(this Customer customer, bool excludeWhenBlank)
        {
            if (excludeWhenBlank && string.IsNullOrEmpty(customer.ParentRef_ListID) && string.IsNullOrEmpty(customer.ParentRef_FullName))
                return null;

            return new XElement("ParentRef",
                !string.IsNullOrEmpty(customer.ParentRef_ListID) ? new XElement("ListID", customer.ParentRef_ListID) : null,
                new XElement("FullName", customer.ParentRef_FullName));
        }
    }
}
