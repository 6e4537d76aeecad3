/*
 * Sends one add, modify or delete batch for a record type and returns one response per
 * {Prefix}{RequestType}Rs element. For example, Prefix Customer with Add matches CustomerAddRs.
 * The subclass builds the request XML from the entities. Status codes are not checked here, so
 * callers inspect each response.
 */
using System.Xml.Linq;

namespace QuickbooksLib;

public abstract class QuickbooksRequest<T, TParser>
    where T : class
    where TParser : IQuickbooksParser<T>
{
    protected readonly IQuickbooksContext _quickbooksContext;
    protected readonly TParser _parser;

    protected abstract string GetRequest(IEnumerable<T> entities);
    protected abstract string Prefix { get; }
    protected abstract QuickbooksRequestType RequestType { get; }

    public QuickbooksRequest(
        IQuickbooksContext quickbooksContext,
        TParser parser)
    {
        _quickbooksContext = quickbooksContext;
        _parser = parser;
    }

    public IEnumerable<QuickbooksResponse<T>> GetResults(IEnumerable<T> entities)
    {
        var requestXml = GetRequest(entities);
        var responseXml = _quickbooksContext.HandleRequest(requestXml);

        // The responses are sorted by requestID, and null ids sort first. The list is materialized
        // before returning.
        return GetResponse(responseXml).OrderBy(i => i.RequestId).ToList();
    }

    protected virtual IEnumerable<QuickbooksResponse<T>> GetResponse(string responseXml)
    {
        return XDocument.Parse(responseXml).Descendants($"{Prefix}{RequestType}Rs").Select(res => new QuickbooksResponse<T>
        {
            RequestId = (int?)res.Attribute("requestID"),
            StatusCode = (int)res.Attribute("statusCode")!,
            StatusSeverity = (string?)res.Attribute("statusSeverity"),
            StatusMessage = (string?)res.Attribute("statusMessage"),
            ReturnCount = (int?)res.Attribute("retCount"),
            IteratorRemainingCount = (int?)res.Attribute("iteratorRemainingCount"),
            IteratorId = (string?)res.Attribute("iteratorID"),
            Data = res.Descendants($"{Prefix}Ret").Select(ret => _parser.Parse(ret)).SingleOrDefault()
        }).ToList();
    }
}
