using QuickbooksLib;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// The program's one QuickBooks session, a thin layer over QuickbooksLib's QuickbooksManager.
    /// </summary>
    public static class QBConnection
    {
        private static QuickbooksManager manager = new QuickbooksManager();

        /// <summary>
        /// Connects to the company file (an empty name uses the company open in QuickBooks). A
        /// failure throws QuickbooksConnectionException with the explained message.
        /// </summary>
        public static void StartQBSession(string companyFile)
        {
            manager.Connect(Common.ApplicationName, companyFile, false);
        }

        /// <summary>
        /// Sends a qbXML request through the open session and returns the response.
        /// </summary>
        public static string ProcessRequest(string requestXml)
        {
            return manager.HandleRequest(requestXml);
        }

        /// <summary>
        /// Ends the session; does nothing when none was started.
        /// </summary>
        public static void EndQBSession()
        {
            manager.Disconnect();
        }
    }
}
