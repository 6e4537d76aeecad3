/*
 * Runs the program's service client against the local server that SyncEnvironment starts on a
 * fresh copy of the sample service data, so each test sees the same starting records. The tests
 * check offset-and-count paging, filtering by modification date, writing QuickBooks ids back to
 * the service and then reading them again, and refusal of an unknown organisation key.
 */
using System;
using System.Linq;
using System.Web.Services.Protocols;
using QBSync.WebService;
using Xunit;

namespace QBSync.Tests;

/// <summary>The program's service client (BradavoCustom) against the service stand-in, on a copy of its sample data.</summary>
public class WebServiceTests : SyncEnvironment
{
    /// <summary>
    /// Early enough that every customer in the sample data is returned: the paged read below
    /// collects four in total.
    /// </summary>
    static readonly DateTime Since = new DateTime(2026, 1, 1);

    readonly BradavoCustom client;

    public WebServiceTests() => client = new BradavoCustom();

    [Fact]
    public void CustomersAreReadInPagesUntilAnEmptyPage()
    {
        // Offsets are i * 3 with a page size of 3, giving 0, 3 and 6. The third request starts
        // past the four records, so it comes back empty, which is how a caller knows to stop.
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
        // A later date keeps only the last two customers of the paged read, so the filter works on
        // modification date and not on position.
        Assert.Equal(new[] { "Fatima Khan", "City Office Supply" },
            client.GetCustomersFromModifiedDateV2(Key, new DateTime(2026, 1, 6), 0, 50).Select(c => c.display_as));
    }

    [Fact]
    public void QuickBooksIdsWrittenBackAreReturnedByTheNextRead()
    {
        // Each update reports one changed record. The reads below prove the change was stored in
        // the service data.
        Assert.Equal(1, client.UpdateDonorQBListID(Key, 501, "80000007-1767225600"));
        Assert.Equal(1, client.UpdateSaleQBTxnID(Key, 101, "2B-1767225600", "Status OK"));

        Assert.Equal("80000007-1767225600", client.GetCustomersFromModifiedDateV2(Key, Since, 0, 50).Single(c => c.contact_id == 501).qb_list_id);
        // Every sale line that carries master id 101 must get the new transaction id, not just the
        // first one.
        Assert.All(client.GetSalesFromModifiedDate(Key, Since, 0, 50).Where(s => s.transaction_master_id == 101),
            s => Assert.Equal("2B-1767225600", s.qb_txn_id));
    }

    [Fact]
    public void AnUnknownOrganisationKeyIsRefused()
    {
        // Reads and writes are both refused; for a write, the key travels inside the record
        // itself.
        Assert.Throws<SoapException>(() => client.GetCustomersFromModifiedDateV2("WRONG-KEY", Since, 0, 50));
        Assert.Throws<SoapException>(() => client.InsertUpDateAccount(new Account { masjid_key = "WRONG-KEY", qb_list_id = "1", account_name = "Checking" }));
    }
}
