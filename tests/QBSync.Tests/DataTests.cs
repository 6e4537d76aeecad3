/*
 * Gives each test its own database file by pointing the program's connection string at a new temp
 * file before the test body runs, then deletes the file and its .log companion afterwards. The
 * "Database" collection keeps these tests from running in parallel while they share that one
 * setting. DataTests uses this base to check the deposit staging table's grouping queries, the
 * default Settings row and its round trip, and the QBConfig watermark that the main form stores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QBSync.Data;
using QBSync.Data.dsQBSyncTableAdapters;
using Xunit;

namespace QBSync.Tests;

/// <summary>Points the program's connection string at a new temp database file for each test.</summary>
[Collection("Database")]
public abstract class DatabaseTest : IDisposable
{
    /// <summary>
    /// A new GUID for each instance gives every test a distinct file, so no rows carry over from
    /// one test to the next.
    /// </summary>
    protected readonly string DbFile = Path.Combine(Path.GetTempPath(), "qbsync-" + Guid.NewGuid().ToString("N") + ".db");

    /// <summary>
    /// This is set in the constructor, so it is in place before the test body creates any table
    /// adapter.
    /// </summary>
    protected DatabaseTest() => QBSync.Properties.Settings.Default["QBSyncConnectionString"] = "Data Source=" + DbFile;

    public virtual void Dispose()
    {
        File.Delete(DbFile);
        // File.Delete does nothing when a file is missing, so this is harmless when no .log file
        // was written.
        File.Delete(Path.ChangeExtension(DbFile, ".log"));
    }
}

public class DataTests : DatabaseTest
{
    static dsQBSync.tmpDepositRow Line(dsQBSync ds, int id, string date, double dr, double cr, string onlyRecord = null, int? paymentMethod = null)
    {
        var row = ds.tmpDeposit.NewtmpDepositRow();
        row.Id = id;
        row.transaction_master_id = id * 10;
        row.transaction_date = date;
        row.account_name = "Checking";
        row.account_mapping = id == 3 ? null : "Checking"; // line 3 has no account mapping
        row.dr = dr;
        row.cr = cr;
        row.only_record = onlyRecord;
        // Skipping the assignment leaves payment_method as DBNull, not 0; the grouping loop below
        // reads that null as 0.
        if (paymentMethod != null) row.payment_method = paymentMethod.Value;
        ds.tmpDeposit.AddtmpDepositRow(row);
        return row;
    }

    [Fact]
    public void DepositLinesFromTwoPagesAreStagedAndGroupedIntoTheirDeposits()
    {
        var adapter = new tmpDepositTableAdapter();
        var stale = new dsQBSync();
        Line(stale, 99, "2024-01-05", 5, 0, "", 1);
        // A row from an earlier run, matching the first group's date, account, only_record and
        // method. If DeleteAll left it in place, id 99 would join that group.
        adapter.Update(stale.tmpDeposit);

        // As frmMain's sync: empty the staging table, then store each page from a fresh DataSet.
        adapter.DeleteAll();
        var page1 = new dsQBSync();
        Line(page1, 1, "2024-01-05", 100, 0, "", 1);
        Line(page1, 2, "2024-01-05", 0, 60, "", 1);
        Line(page1, 5, "2024-01-06", 50, 0);
        adapter.Update(page1.tmpDeposit);
        var page2 = new dsQBSync();
        Line(page2, 3, "2024-01-05", 0, 40, "", 1);
        Line(page2, 6, "2024-01-06", 0, 50, "", 0);
        Line(page2, 7, "2024-01-06", 0, 20, "Y", 0);
        adapter.Update(page2.tmpDeposit);

        // Constraints are off so the partial rows these grouping queries return can be loaded.
        // Columns a query does not select stay null, as the final assertion shows.
        var heads = new dsQBSync { EnforceConstraints = false };
        adapter.FillTransactionDates(heads.tmpDeposit);
        var groups = new List<int[]>();
        foreach (var head in heads.tmpDeposit)
        {
            var detail = new dsQBSync { EnforceConstraints = false };
            // A null only_record or payment_method on a head is passed as "" or 0. Each group is
            // therefore keyed by date, account, only_record and payment method.
            adapter.FillByTransactionDate(detail.tmpDeposit, head.transaction_date, head.account_name,
                head.Isonly_recordNull() ? "" : head.only_record, head.Ispayment_methodNull() ? 0 : head.payment_method);
            groups.Add(detail.tmpDeposit.Select(l => l.Id).ToArray());
        }

        // Line 5 has no only_record and no payment method: it joins line 6's deposit ("" and 0).
        Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 5, 6 }, new[] { 7 } }, groups);

        var lines = new dsQBSync();
        adapter.FillByTransactionDate(lines.tmpDeposit, "2024-01-05", "Checking", "", 1);
        Assert.Equal(100, lines.tmpDeposit.First(l => l.dr > 0).dr);
        Assert.Null(lines.tmpDeposit[2].account_mapping);
        // The heads table was filled only with grouping columns, so reading the null customer_id
        // through the typed property throws.
        Assert.Throws<System.Data.StrongTypingException>(() => heads.tmpDeposit[0].customer_id);
    }

    [Fact]
    public void NewDatabaseHasTheDefaultSettingsRowAndKeepsChanges()
    {
        // A new database holds exactly one Settings row: the wizard is unfinished, the timer is
        // off, the interval is positive, and there is no start date, key or company file.
        var ds = new dsQBSync();
        new SettingsTableAdapter().Fill(ds.Settings);
        var settings = Assert.Single(ds.Settings);
        Assert.False(settings.QBSetupWizard);
        Assert.True(settings.SyncTimeInterval > 0);
        Assert.False(settings.SyncTimer);
        Assert.True(settings.IsSyncStartDateNull() && settings.IsMasjidKeyNull() && settings.IsQuickBooksFileNull());

        // Milliseconds are included so the equality check below proves SyncStartDate keeps its
        // full precision through the database.
        var start = new DateTime(2023, 4, 5, 6, 7, 8, 123);
        settings.SyncTimer = true;
        settings.MasjidKey = "SAMPLE-KEY-1234";
        settings.SyncStartDate = start;
        // The values are read back into a new DataSet, so they come from the database rather than
        // from this in-memory row.
        new SettingsTableAdapter().Update(settings);

        ds = new dsQBSync();
        new SettingsTableAdapter().Fill(ds.Settings);
        Assert.True(ds.Settings[0].SyncTimer);
        Assert.Equal("SAMPLE-KEY-1234", ds.Settings[0].MasjidKey);
        Assert.Equal(start, ds.Settings[0].SyncStartDate);
    }

    [Fact]
    public void SyncWatermarkIsSavedAndReadBackByTheMainForm()
    {
        using var form = new frmMain();
        var before = DateTime.Now;
        // ConfigSet stamps the key with the current time. The first call inserts the row and the
        // second must update it, so exactly one QBConfig row remains.
        form.ConfigSet("LastSync"); // inserts the key
        form.ConfigSet("LastSync"); // updates it

        // The stored stamp must fall between the moment before the calls and now.
        Assert.InRange(form.ConfigGet("LastSync"), before, DateTime.Now);
        var ds = new dsQBSync();
        new QBConfigTableAdapter().Fill(ds.QBConfig, "LastSync");
        Assert.Single(ds.QBConfig);
    }
}
