/*
 * Turns paging and modified-date options into qbXML filter elements. MaxReturned comes first, then
 * the date limits, either flat or wrapped. The elements are yielded lazily, so the property values
 * are read when the request element enumerates them.
 */
using System.Xml.Linq;

namespace QuickbooksLib;
public class QuickbooksPagerFilter
{
    public int? MaxReturned { get; set; }
    public DateTime? FromModifiedDate { get; set; }
    public DateTime? ToModifiedDate { get; set; }

    /// <summary>
    /// ModifiedDateRangeFilter container needed in case of transaction queries
    /// </summary>
    public bool ForTxnPager { get; set; }

    public virtual IEnumerable<XElement> GetFilterElements()
    {
        if (MaxReturned.HasValue)
        {
            // Left out when null, so no cap is sent.
            yield return new XElement("MaxReturned", MaxReturned.Value);
        }

        if (ForTxnPager)
        {
            if (FromModifiedDate.HasValue || ToModifiedDate.HasValue)
            {
                // Example: with only FromModifiedDate set, this yields ModifiedDateRangeFilter
                // containing just FromModifiedDate. The null child is skipped. With neither date
                // set, no container is emitted.
                yield return new XElement("ModifiedDateRangeFilter",
                    FromModifiedDate.HasValue ? new XElement("FromModifiedDate", FromModifiedDate.Value.ToQBDateTime()) : null,
                    ToModifiedDate.HasValue ? new XElement("ToModifiedDate", ToModifiedDate.Value.ToQBDateTime()) : null
                );
            }
        }
        else
        {
            // Outside transaction queries, each date limit is its own top-level element.
            if (FromModifiedDate.HasValue)
            {
                yield return new XElement("FromModifiedDate", FromModifiedDate.Value.ToQBDateTime());
            }

            if (ToModifiedDate.HasValue)
            {
                yield return new XElement("ToModifiedDate", ToModifiedDate.Value.ToQBDateTime());
            }
        }
    }
}
