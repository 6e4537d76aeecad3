/*
 * Owns one QuickBooks Desktop session through the QBXMLRP2 COM request processor. Connect creates
 * the processor, sets its authorization preferences, opens a connection, begins a session on the
 * company file, and reads the highest qbXML version that session supports. HandleRequest then
 * sends qbXML strings using the session ticket. The processor, the connection flag, the ticket and
 * the version are the shared state that Cleanup tears down. Disconnect and Dispose both go through
 * Cleanup, and failures are rewrapped as QuickbooksConnectionException.
 */
using QuickbooksLib.Exceptions;
using Interop.QBXMLRP2Lib;
using System.Runtime.InteropServices;

namespace QuickbooksLib;

public class QuickbooksManager : IQuickbooksManager
{
	private RequestProcessor2Class? _sessionManager;
	private bool _hasConnection;
	private string? _sessionTicket;
	private string? _latestSupportedVersion;

	/// <summary>
	/// Static, so it counts the instances built across the whole process, not per manager.
	/// </summary>
	public static int Count;

	/// <summary>
	/// All three parts must hold: a processor, an open connection and a non-empty ticket.
	/// </summary>
	public bool IsConnected => _sessionManager is not null && _hasConnection && !string.IsNullOrEmpty(_sessionTicket);
	/// <summary>
	/// Asks the COM processor again on every read, and returns null without a call when not
	/// connected.
	/// </summary>
	public string? CurrentCompanyFile => IsConnected ? _sessionManager?.GetCurrentCompanyFileName(_sessionTicket) : null;
	public string? LatestSupportedVersion => _latestSupportedVersion;

	public QuickbooksManager()
	{
		Count++;
	}
		
	public void Connect(string applicationName, string companyFile, bool isReadonly)
	{
        try
        {
            _sessionManager = new RequestProcessor2Class();
            // The preferences are set on the new processor before OpenConnection.
            _sessionManager.AuthPreferences.PutIsReadOnly(isReadonly);
            _sessionManager.AuthPreferences.PutPersonalDataPref(QBXMLRPPersonalDataPrefType.pdpNotNeeded);
            _sessionManager.AuthPreferences.PutUnattendedModePref(QBXMLRPUnattendedModePrefType.umpRequired);

            _sessionManager.OpenConnection(string.Empty, applicationName);
            // Set straight after OpenConnection so that Cleanup closes the connection even if
            // BeginSession fails.
            _hasConnection = true;
            _sessionTicket = _sessionManager.BeginSession(companyFile, QBFileMode.qbFileOpenDoNotCare);
            SetSdkVersion();
        }
        catch (Exception ex)
        {
            // A failure after BeginSession (the version lookup) leaves IsConnected true, so the
            // session is torn down here as well.
            Cleanup();
            throw new QuickbooksConnectionException(Explain(ex, companyFile), ex);
        }
        finally
        {
            // Covers a BeginSession that returns an empty ticket without throwing. When the catch
            // has already cleaned up, this second Cleanup finds nothing left to do.
            if (!IsConnected)
            {
                Cleanup();
            }
        }
	}

    private static string Explain(Exception ex, string companyFile)
    {
        // For a COMException with this exact HResult, a longer checklist message is built. Any
        // other exception yields a prefix plus its own message.
        if (ex is COMException com && com.HResult == unchecked((int)0x80040408))
        {
            var company = string.IsNullOrWhiteSpace(companyFile)
                ? "No company file is configured, so QBSync can only use the company that is already open in QuickBooks."
                : $"Company file: {companyFile}";

            return
                "QuickBooks could not be started. " + company + Environment.NewLine +
                Environment.NewLine +
                "The usual causes, in the order worth checking:" + Environment.NewLine +
                "  1. QuickBooks is not open on this computer, or is sitting on the \"No Company Open\" window." + Environment.NewLine +
                "  2. QBSync and QuickBooks are running with different privileges. Both should run as the signed-in user - starting either one \"as administrator\" stops them talking to each other." + Environment.NewLine +
                "  3. QuickBooks has not granted QBSync access yet. The first connection has to be made with QuickBooks open, signed in as Admin in single-user mode, choosing \"Yes, always allow access even if QuickBooks is not running\"." + Environment.NewLine +
                "  4. QuickBooks Desktop is not installed on this computer.";
        }

        return "Quickbooks connection error: " + ex.Message;
    }

    public void Disconnect()
	{
        try
        {
            Cleanup();
        }
        catch (Exception ex)
        {
            throw new QuickbooksConnectionException("Quickbooks disconnection error: " + ex.Message, ex);
        }
	}

	public string HandleRequest(string requestXml)
    {
        if (!IsConnected)
        {
            throw new QuickbooksConnectionException("Not connected to Quickbooks");
        }

        // The null-forgiving operators rely on the IsConnected check above, which needs both the
        // processor and the ticket.
        return _sessionManager!.ProcessRequest(_sessionTicket!, requestXml);
    }

	private void SetSdkVersion()
	{
        // The version list is indexed by the session ticket, so this must run after BeginSession.
        var versions = _sessionManager!.QBXMLVersionsForSession[_sessionTicket];

        // versions are sorted, last one is highest supported
        _latestSupportedVersion = versions.Last();
    }

    private void Cleanup()
    {
        // The session is ended before the connection is closed. Every branch resets its own state,
        // so repeated calls, as in Connect's catch and finally, do nothing after the first.
        if (!string.IsNullOrEmpty(_sessionTicket))
        {
            _sessionManager?.EndSession(_sessionTicket);
            _sessionTicket = null;
            _latestSupportedVersion = null;
        }

        if (_hasConnection)
        {
            _sessionManager?.CloseConnection();
            _hasConnection = false;
        }

        _sessionManager = null;
    }

    #region IDisposable
    /// <summary>
    /// Makes Dispose run its body only once; later calls return without touching the session.
    /// </summary>
    private bool _disposedValue;

    ~QuickbooksManager()
    {
        Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            // Cleanup runs only on an explicit Dispose, not from the finalizer path.
            if (disposing)
            {
                Cleanup();
            }

            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
