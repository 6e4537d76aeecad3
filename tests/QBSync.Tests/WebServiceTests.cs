using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Web.Services.Protocols;
using BradavoService;
using QBSync.WebService;
using Xunit;

namespace QBSync.Tests;

/// <summary>The program's service client (BradavoCustom) against the service stand-in, on a copy of its sample data.</summary>
public class WebServiceTests : IDisposable
{
    const string Key = "SAMPLE-KEY-1234";
    static readonly DateTime Since = new DateTime(2026, 1, 1);

    readonly string dataFile = Path.GetTempFileName();
    readonly BradavoServer server;
    readonly BradavoCustom client;

    public WebServiceTests()
    {
        File.Copy(SampleData(), dataFile, true);

        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/qb/bradavo_qb_webservice_v2.php";
        port.Stop();

        server = new BradavoServer(url, dataFile);
        server.Start();
        QBSync.Properties.Settings.Default["QBSync_WebService_BradavoData"] = url;
        client = new BradavoCustom();
    }

    static string SampleData([CallerFilePath] string sourceFile = "")
        => Path.Combine(Path.GetDirectoryName(sourceFile), "../../stubs/BradavoService/SampleData.xml");

    public void Dispose()
    {
        server.Stop();
        File.Delete(dataFile);
    }

    [Fact]
    public void CustomersAreReadInPagesUntilAnEmptyPage()
    {
        Customer[][] pages = Enumerable.Range(0, 3).Select(i => client.GetCustomersFromModifiedDateV2(Key, Since, i * 3, 3)).ToArray();

        Assert.Equal(new[] { 3, 1, 0 }, pages.Select(p => p.Length));
        Customer[] customers = pages.SelectMany(p => p).ToArray();
        Assert.Equal(new[] { "Ahmed Ali", "Sara Hussain", "Fatima Khan", "City Office Supply" }, customers.Select(c => c.display_as));
        Assert.Equal(501, customers[2].contact_id);
        Assert.Equal("80000099-1700000000", customers[1].qb_list_id);
    }

    [Fact]
    public void OnlyRecordsModifiedSinceTheDateAreRead()
    {
        Assert.Equal(new[] { "Fatima Khan", "City Office Supply" },
            client.GetCustomersFromModifiedDateV2(Key, new DateTime(2026, 1, 6), 0, 50).Select(c => c.display_as));
    }

    [Fact]
    public void QuickBooksIdsWrittenBackAreReturnedByTheNextRead()
    {
        Assert.Equal(1, client.UpdateDonorQBListID(Key, 501, "80000007-1767225600"));
        Assert.Equal(1, client.UpdateSaleQBTxnID(Key, 101, "2B-1767225600", "Status OK"));

        Assert.Equal("80000007-1767225600", client.GetCustomersFromModifiedDateV2(Key, Since, 0, 50).Single(c => c.contact_id == 501).qb_list_id);
        Assert.All(client.GetSalesFromModifiedDate(Key, Since, 0, 50).Where(s => s.transaction_master_id == 101),
            s => Assert.Equal("2B-1767225600", s.qb_txn_id));
    }

    [Fact]
    public void AnUnknownOrganisationKeyIsRefused()
    {
        Assert.Throws<SoapException>(() => client.GetCustomersFromModifiedDateV2("WRONG-KEY", Since, 0, 50));
        Assert.Throws<SoapException>(() => client.InsertUpDateAccount(new Account { masjid_key = "WRONG-KEY", qb_list_id = "1", account_name = "Checking" }));
    }
}
