/*
 * Runs a paged qbXML query for one record type, chosen by Prefix. Each Next call builds a
 * {Prefix}QueryRq with an iterator attribute, the filter's elements and the parser's
 * IncludeRetElement list. It sends the request through the context, parses the one
 * {Prefix}QueryRs, and stores the iterator id and remaining count that decide the next request.
 * Callers keep calling Next while IsRunning is true. Once nothing remains, the id is cleared and
 * the next call starts a new iteration.
 */
using QuickbooksLib.Exceptions;
using System.Xml.Linq;

namespace QuickbooksLib;

public abstract class QuickbooksPager<T, TParser, TFilter>
    where T : class
    where TParser : QuickbooksParser<T>
    where TFilter : QuickbooksPagerFilter
{
    protected abstract string Prefix { get; }

    protected string? _iteratorId;
    protected readonly IQuickbooksContext _quickbooksContext;

    public int RemainingCount { get; protected set; }
    public int ReturnCount { get; protected set; }

    /// <summary>
    /// Example with MaxReturned 100 and 250 matches: the remaining counts are 150, then 50, then 0.
    /// The pager is running after the first two calls and stops after the third.
    /// </summary>
    public bool IsRunning => !string.IsNullOrEmpty(_iteratorId) && RemainingCount > 0;

    protected QuickbooksPager(IQuickbooksContext quickbooksContext)
    {
        _quickbooksContext = quickbooksContext;
    }

    public IEnumerable<T> Next(TParser parser, TFilter filter)
    {
        if (filter is null)
        {
            throw new ArgumentNullException(nameof(filter));
        }

        var requestXml = GetRequest(parser, filter);
        var responseXml = _quickbooksContext.HandleRequest(requestXml);
        // Data is parsed with the same parser whose IncludeRetElement list went into the request.
        var response = GetResponse(parser, responseXml);

        // 500 - no more results
        if (response.StatusCode is not 0 and not 1 and not 500)
        {
            throw new QuickbooksRequestException($"{response.StatusCode} - {response.StatusMessage}");
        }

        // A missing count attribute counts as 0, which also ends the iteration.
        RemainingCount = response.IteratorRemainingCount ?? 0;
        ReturnCount = response.ReturnCount ?? 0;
        // The id is kept only while records remain, so the next request is a Continue.
        _iteratorId = RemainingCount > 0 ? response.IteratorId : null;

        return response.Data!;
    }

    protected virtual string GetRequest(TParser parser, TFilter filter)
    {
        // Start when no id is held. Continue when an id is held and records remain. Stop when an
        // id is held but nothing remains.
        var iterator = string.IsNullOrEmpty(_iteratorId)
            ? "Start"
            : RemainingCount > 0
                ? "Continue"
                : "Stop";

        var queryElement = new XElement($"{Prefix}QueryRq",
            new XAttribute("metaData", "MetaDataAndResponseData"),
            IsPager ? new XAttribute("iterator", iterator) : null,
            IsPager && iterator == "Continue" ? new XAttribute("iteratorID", _iteratorId!) : null,
            filter.GetFilterElements(),
            parser.GetIncludeRetElements(),
            parser.GetExtraElements()
        );

        return _quickbooksContext.BuildRequest(queryElement);
    }

    protected virtual QuickbooksPagerResponse<T> GetResponse(TParser parser, string responseXml)
    {
        // Single throws unless exactly one {Prefix}QueryRs element exists. The int cast of
        // statusCode throws if that attribute is missing.
        return XDocument.Parse(responseXml).Descendants($"{Prefix}QueryRs")
            .Select(res => new QuickbooksPagerResponse<T>
        {
            RequestId = (int?)res.Attribute("requestID"),
            StatusCode = (int)res.Attribute("statusCode")!,
            StatusSeverity = (string?)res.Attribute("statusSeverity"),
            StatusMessage = (string?)res.Attribute("statusMessage"),
            ReturnCount = (int?)res.Attribute("retCount"),
            IteratorRemainingCount = (int?)res.Attribute("iteratorRemainingCount"),
            IteratorId = (string?)res.Attribute("iteratorID"),
            Data = res.Descendants($"{Prefix}Ret").Select(ret => parser.Parse(ret)).ToList()
        }).Single();
    }

    /// <summary>
    /// Override to false for query types that do not take iterator attributes.
    /// </summary>
    protected virtual bool IsPager => true;
}
