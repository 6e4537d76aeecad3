/*
 * Supplies the request elements a query needs, and maps one Ret element to T.
 */
using System.Xml.Linq;

namespace QuickbooksLib;

public interface IQuickbooksParser<T> where T : class
{
    IEnumerable<XElement> GetIncludeRetElements();
    IEnumerable<XElement> GetExtraElements();
    T Parse(XElement ret);
}
