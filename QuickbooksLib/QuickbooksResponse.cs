/*
 * Holds the status attributes of one qbXML response and its parsed data. In the pager variant,
 * Data is a sequence of parsed records.
 */
namespace QuickbooksLib;

public class QuickbooksResponse<T>
{
    public int? RequestId { get; set; }
    public int StatusCode { get; set; }
    public string? StatusSeverity { get; set; }
    public string? StatusMessage { get; set; }
    public int? ReturnCount { get; set; }
    public int? IteratorRemainingCount { get; set; }
    public string? IteratorId { get; set; }
    public T? Data { get; set; }
}

public class QuickbooksPagerResponse<T> : QuickbooksResponse<IEnumerable<T>> { }
