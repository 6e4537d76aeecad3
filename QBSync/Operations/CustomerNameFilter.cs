using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
    /// <summary>
    /// Unlike the base filter, this filter returns both active and inactive customers, optionally
    /// narrowed to one full name.
    /// </summary>
    public class CustomerNameFilter : QuickbooksPagerFilter
    {
        public string FullName { get; set; }

        public override IEnumerable<XElement> GetFilterElements()
        {
            // A full name is a selector of its own and takes no list filter beside it.
            if (!string.IsNullOrWhiteSpace(this.FullName))
            {
                yield return new XElement("FullName", this.FullName);
                yield break;
            }

            if (this.MaxReturned != null)
                yield return new XElement("MaxReturned", this.MaxReturned.Value);

            yield return new XElement("ActiveStatus", "All");
        }
    }
}
