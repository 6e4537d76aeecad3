/*
 * Base parser: each field name in IncludeRetFields becomes one IncludeRetElement, and the extra
 * elements default to none.
 */
using System.Xml.Linq;

namespace QuickbooksLib;

public abstract class QuickbooksParser<T> : IQuickbooksParser<T>
    where T : class
{
    protected abstract IEnumerable<string> IncludeRetFields { get; }

    public abstract T Parse(XElement ret);

    public virtual IEnumerable<XElement> GetIncludeRetElements()
    {
        return IncludeRetFields.Select(i => new XElement("IncludeRetElement", i));
    }

    public virtual IEnumerable<XElement> GetExtraElements()
    {
        return [];
    }
}
