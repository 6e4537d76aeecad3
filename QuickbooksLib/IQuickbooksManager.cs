/*
 * Adds opening and closing of the session to the request context.
 */
namespace QuickbooksLib;

public interface IQuickbooksManager : IQuickbooksContext
{
    void Connect(string applicationName, string companyFile, bool isReadonly);
    void Disconnect();
}
