/*
 * Runs the main window's sync against the company file and the web service, started the way the
 * timer starts it. It checks what reached QuickBooks, which ids were written back to the service,
 * the transaction log, and the stored watermarks. Further tests cover a second sync that must edit
 * what the first one added, the early stop with no key or after cancel, the watermark fallbacks,
 * and saving the timer toggle. Each test owns one form, which is disposed before the base class
 * removes the database.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QBSync.Data;
using QBSync.Data.dsQBSyncTableAdapters;
using Xunit;

namespace QBSync.Tests;

/// <summary>The main window as the program runs it, against both stand-ins (run under Xvfb).</summary>
public class MainFormTests : SyncEnvironment
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own form.
    /// </summary>
    readonly frmMain form = new frmMain();

    /// <summary>Starts a sync the way the timer does and pumps messages until the worker has completed.</summary>
    string RunSync()
    {
        // The tick starts the background sync, and btnSynchronizeNow stays disabled while it runs,
        // so the button being enabled again marks completion.
        Call(form, "timer_Tick", null, EventArgs.Empty);
        // DoEvents pumps messages so the worker's progress and completion handlers can update the
        // form. The five-minute cap stops a hung sync from blocking forever; the status is then
        // returned as it stands.
        DateTime until = DateTime.Now.AddMinutes(5);
        while (!Field<Button>(form, "btnSynchronizeNow").Enabled && DateTime.Now < until)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return Field<TextBox>(form, "txtStatus").Text;
    }

    public override void Dispose()
    {
        // The form is disposed before the base class deletes the database.
        form.Dispose();
        base.Dispose();
    }

    [Fact]
    public void SyncPostsEverySectionIntoQuickBooksAndWritesTheIdsBack()
    {
        form.Show();
        Field<CheckBox>(form, "chkPendingSalesReceipt").Checked = true;

        string status = RunSync();

        Assert.Contains("Syncing Start", status);
        // A missing account mapping is an expected message in the status, but no line may carry
        // the "Error:" prefix.
        Assert.Contains("Account mapping is not defined", status);
        Assert.DoesNotContain("Error:", status);
        // The pattern ties each count to its own section: after the header and a line break, any
        // text without an asterisk may come before the count line.
        Assert.Matches(@"Importing Vendor.*\n[^*]*\n2 record\(s\) synced successfully", status);
        Assert.Matches(@"Importing Sales Receipt.*\n[^*]*\n2 record\(s\) synced successfully", status);
        Assert.Matches(@"Importing Bills.*\n[^*]*\n3 record\(s\) synced successfully", status);
        Assert.Equal(new[] { "Ahmed Ali", "Sara Hussain", "Fatima Khan", "City Office Supply" }, Company("CustomerRet").Select(c => (string)c.Element("Name")));
        // One vendor's name is already used by a customer, so that vendor is added with its id
        // appended.
        Assert.Equal(new[] { "City Office Supply 11", "Metro Utilities" }, Company("VendorRet").Select(c => (string)c.Element("Name")));
        Assert.Equal(new[] { 3, 1, 2, 1, 1, 1 }, new[] { "SalesReceiptRet", "JournalEntryRet", "DepositRet", "BillRet", "CheckRet", "ItemReceiptRet" }.Select(k => Company(k).Length));
        Assert.Subset(Company("AccountRet").Select(a => (string)a.Element("FullName")).ToHashSet(), new[] { "Savings", "Utilities" }.ToHashSet());
        Assert.Subset(Company("ClassRet").Select(a => (string)a.Element("FullName")).ToHashSet(), new[] { "Ramadan", "Youth Program" }.ToHashSet());

        Assert.All(Service("Customer").Concat(Service("Vendor")), c => Assert.NotEmpty((string)c.Element("qb_list_id")));
        Assert.All(Service("Sale").Where(s => (string)s.Element("transaction_master_id") != "104"), s => Assert.NotEmpty((string)s.Element("qb_txn_id")));
        Assert.NotEmpty(Service("Account"));
        // Status 100 is the code a successful post logs, so this shows the batch deposit went
        // through.
        Assert.Contains(TransactionLog().Rows.Cast<System.Data.DataRow>(), r => (string)r["TxnType"] == "Deposit" && (int)r["StatusCode"] == 100);
        Assert.NotEmpty(Field<Label>(form, "lblLastSync").Text);
        // The watermarks are the sections' start: what changes while they run is read next time.
        Assert.True(form.ConfigGet("CustomerQuery") < TransactionLog().Rows.Cast<System.Data.DataRow>().Where(r => ((string)r["TxnType"]).StartsWith("Customer")).Min(r => (DateTime)r["LogDate"]));
    }

    [Fact]
    public void ASecondSyncUpdatesWhatTheFirstAdded()
    {
        form.Show();
        // The first run adds everything. The receipt and journal TxnIDs are kept to show that the
        // second run reuses them.
        RunSync();
        string[] firstIds = Company("SalesReceiptRet").Concat(Company("JournalEntryRet")).Select(t => (string)t.Element("TxnID")).ToArray();
        int logged = TransactionLog().Rows.Count;

        // The watermarks hold the start of the first run, so the records it changed are read
        // again. They must be edited in place and keep their ids.
        string status = RunSync();

        Assert.Matches(@"Importing Sales Receipt.*\n[^*]*\n2 record\(s\) synced successfully", status);
        Assert.Matches(@"Importing Bills.*\n[^*]*\n3 record\(s\) synced successfully", status);
        Assert.Equal(firstIds, Company("SalesReceiptRet").Concat(Company("JournalEntryRet")).Select(t => (string)t.Element("TxnID")));
        // The log is read newest first, so the first (count - logged) rows are this run's entries.
        var secondRun = TransactionLog().Rows.Cast<System.Data.DataRow>().Take(TransactionLog().Rows.Count - logged).ToArray();
        Assert.Contains(secondRun, r => (string)r["TxnType"] == "Journal Entry" && (bool)r["IsEdit"] && (int)r["StatusCode"] == 100);
        Assert.Contains(secondRun, r => (string)r["TxnType"] == "Sales Receipt" && (bool)r["IsEdit"] && (int)r["StatusCode"] == 100);
    }

    [Fact]
    public void WithoutTheKeyOrOnCancelTheRunStopsEarly()
    {
        // The key is cleared both in memory and in the database.
        Common.Settings["MasjidKey"] = DBNull.Value;
        new SettingsTableAdapter().Update(Common.Settings);
        form.Show();

        var noKey = new DoWorkEventArgs(null);
        // Calls the DoWork handler directly on this thread with hand-built arguments, so Cancel
        // and the status can be checked as soon as it returns.
        Call(form, "Sync", noKey);
        Assert.True(noKey.Cancel);
        Assert.Contains("Customer QB Key is not defined in settings", Field<TextBox>(form, "txtStatus").Text);
        Assert.Empty(Company("CustomerRet"));
        // A request made after the run throws, so Sync closed the QuickBooks session even though
        // it stopped early.
        Assert.Throws<QuickbooksLib.Exceptions.QuickbooksConnectionException>(() => QBSync.QuickBooks.QBConnection.ProcessRequest(""));

        Common.Settings.MasjidKey = Key;
        // With the key restored, cancel is pressed before the run. Sync still adds one customer,
        // then sets Cancel and closes the session.
        Call(form, "btnCancel_Click", null, EventArgs.Empty);
        var cancelled = new DoWorkEventArgs(null);
        Call(form, "Sync", cancelled);
        Assert.True(cancelled.Cancel);
        Assert.Single(Company("CustomerRet"));
        Assert.Throws<QuickbooksLib.Exceptions.QuickbooksConnectionException>(() => QBSync.QuickBooks.QBConnection.ProcessRequest(""));
    }

    [Fact]
    public void WatermarksFallBackToTheSyncStartDateThenTo2000()
    {
        form.Show();
        // With no stored watermark, ConfigGet falls back to the SyncStartDate setting.
        Assert.Equal(new DateTime(2024, 1, 1), form.ConfigGet("CustomerQuery"));

        // Clearing the date in memory alone is enough to make ConfigGet fall back to its fixed
        // default.
        Common.Settings["SyncStartDate"] = DBNull.Value;
        Assert.Equal(new DateTime(2000, 1, 1), form.ConfigGet("CustomerQuery"));
    }

    [Fact]
    public void TheTimerToggleIsSaved()
    {
        form.Show();
        // Each click flips SyncTimer and saves it at once, as the fresh database reads after each
        // click show.
        Field<Button>(form, "btnStopPlayTimer").PerformClick();

        var ds = new dsQBSync();
        new SettingsTableAdapter().Fill(ds.Settings);
        Assert.True(ds.Settings[0].SyncTimer);

        Field<Button>(form, "btnStopPlayTimer").PerformClick();
        ds = new dsQBSync();
        new SettingsTableAdapter().Fill(ds.Settings);
        Assert.False(ds.Settings[0].SyncTimer);
    }
}
