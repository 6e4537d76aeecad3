// STAND-IN for the QuickBooks Desktop request processor (COM library QBXMLRP2Lib). QuickBooks Desktop is a
// host program that is not rebuilt here, so this library keeps the members QuickbooksLib calls and answers
// qbXML requests from a company file: a plain XML file of the stored records (see CompanyFile.cs).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Interop.QBXMLRP2Lib
{
    public enum QBFileMode { qbFileOpenSingleUser, qbFileOpenMultiUser, qbFileOpenDoNotCare }
    public enum QBXMLRPPersonalDataPrefType { pdpOptional, pdpRequired, pdpNotNeeded }
    public enum QBXMLRPUnattendedModePrefType { umpOptional, umpRequired }

    /// <summary>Accepted and ignored: the stand-in has no user to ask for access.</summary>
    public class AuthPreferences
    {
        public void PutIsReadOnly(bool value) { }
        public void PutPersonalDataPref(QBXMLRPPersonalDataPrefType value) { }
        public void PutUnattendedModePref(QBXMLRPUnattendedModePrefType value) { }
    }

    /// <summary>The qbXML versions a session accepts, oldest first.</summary>
    public class VersionsForSession
    {
        internal static readonly string[] Versions =
            { "1.0", "1.1", "2.0", "2.1", "3.0", "4.0", "4.1", "5.0", "6.0", "7.0", "8.0", "9.0", "10.0", "11.0", "12.0", "13.0" };

        public string[] this[string ticket] => Versions;
    }

    public class RequestProcessor2Class
    {
        private CompanyFile _company;

        public AuthPreferences AuthPreferences { get; } = new AuthPreferences();
        public VersionsForSession QBXMLVersionsForSession { get; } = new VersionsForSession();

        public void OpenConnection(string appID, string appName) { }

        /// <summary>
        /// Reads the company file. An empty name (the company open in QuickBooks) or a missing file fails
        /// as QuickBooks does with no company open.
        /// </summary>
        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            if (string.IsNullOrEmpty(qbFileName) || !File.Exists(qbFileName))
            {
                throw new COMException("Could not start QuickBooks.", unchecked((int)0x80040408));
            }

            _company = new CompanyFile(qbFileName);
            return Guid.NewGuid().ToString("B");
        }

        public string ProcessRequest(string ticket, string inputRequest) => _company.Process(inputRequest);

        public string GetCurrentCompanyFileName(string ticket) => _company.FileName;

        public void EndSession(string ticket) => _company = null;

        public void CloseConnection() { }
    }
}
