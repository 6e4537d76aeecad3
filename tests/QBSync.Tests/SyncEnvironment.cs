using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using BradavoService;
using QBSync.Data;
using QBSync.Data.dsQBSyncTableAdapters;

// The tests share the program's static state (settings, Common.Settings, the QuickBooks session).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QBSync.Tests;

/// <summary>
/// What a synced program has: a temp database whose settings row is set up (wizard done, key, company
/// file, start date), a temp copy of the sample QuickBooks company, and the service stand-in on a copy
/// of its sample data.
/// </summary>
public abstract class SyncEnvironment : DatabaseTest
{
    protected const string Key = "SAMPLE-KEY-1234";
    protected readonly string CompanyFile = Path.GetTempFileName();
    protected readonly string DataFile = Path.GetTempFileName();
    readonly BradavoServer server;

    protected SyncEnvironment()
    {
        File.Copy(Repo("stubs/Interop.QBXMLRP2Lib/SampleCompany.xml"), CompanyFile, true);
        File.Copy(Repo("stubs/BradavoService/SampleData.xml"), DataFile, true);

        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/qb/bradavo_qb_webservice_v2.php";
        port.Stop();
        server = new BradavoServer(url, DataFile);
        server.Start();
        QBSync.Properties.Settings.Default["QBSync_WebService_BradavoData"] = url;

        var ds = new dsQBSync();
        new SettingsTableAdapter().Fill(ds.Settings);
        Common.Settings = ds.Settings[0];
        Common.Settings.QBSetupWizard = true;
        Common.Settings.QuickBooksFile = CompanyFile;
        Common.Settings.MasjidKey = Key;
        Common.Settings.SyncStartDate = new DateTime(2024, 1, 1);
        new SettingsTableAdapter().Update(Common.Settings);
    }

    protected static string Repo(string path, [CallerFilePath] string sourceFile = "")
        => Path.Combine(Path.GetDirectoryName(sourceFile), "../..", path);

    /// <summary>The records of one kind in the QuickBooks company file, e.g. "SalesReceiptRet".</summary>
    protected XElement[] Company(string ret) => XDocument.Load(CompanyFile).Root.Elements(ret).ToArray();

    /// <summary>The records of one kind in the service's data file, e.g. "Customer".</summary>
    protected XElement[] Service(string record) => XDocument.Load(DataFile).Descendants(record).ToArray();

    /// <summary>A control or other private field of a form.</summary>
    protected static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    /// <summary>Runs a form's private handler, as its control's event would.</summary>
    protected static object Call(object form, string method, params object[] args) => form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

    protected static dsQBSync.TransactionLogDataTable TransactionLog()
    {
        var ds = new dsQBSync();
        new TransactionLogTableAdapter().Fill(ds.TransactionLog);
        return ds.TransactionLog;
    }

    public override void Dispose()
    {
        QBSync.QuickBooks.QBConnection.EndQBSession();
        server.Stop();
        File.Delete(CompanyFile);
        File.Delete(DataFile);
        base.Dispose();
    }
}
