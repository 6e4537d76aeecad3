/*
 * Contract for a session that takes qbXML request strings and returns response strings.
 */
namespace QuickbooksLib;

public interface IQuickbooksContext : IDisposable
{
    string? CurrentCompanyFile { get; }
    bool IsConnected { get; }
    string? LatestSupportedVersion { get; }
    string HandleRequest(string requestXml);
}
