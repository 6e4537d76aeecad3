/*
 * Drives the setup wizard, the settings screen and the transaction log screen: it sets their
 * private controls and invokes their private click handlers through SyncEnvironment's Field and
 * Call helpers. It then reads the Settings table back from the database to see what each screen
 * saved.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QBSync.Data;
using QBSync.Data.dsQBSyncTableAdapters;
using Xunit;

namespace QBSync.Tests;

/// <summary>The screens the main window opens: the setup wizard, the settings and the transaction log (run under Xvfb).</summary>
public class FormsTests : SyncEnvironment
{
    /// <summary>
    /// Reads the single Settings row afresh from the database, so the assertions see what was
    /// saved, not the in-memory Common.Settings.
    /// </summary>
    static dsQBSync.SettingsRow SavedSettings()
    {
        var ds = new dsQBSync();
        new SettingsTableAdapter().Fill(ds.Settings);
        return ds.Settings[0];
    }

    [Fact]
    public void TheWizardConnectsToTheCompanyAndStoresItsFileAndName()
    {
        // Cleared first, so the test shows that a successful connect sets the flag to true.
        Common.Settings.QBSetupWizard = false;
        using var wizard = new frmSetupWizard();
        Field<TextBox>(wizard, "txtCompanyFile").Text = CompanyFile;

        // Connecting opens the company file typed into the box. On success the dialog closes with
        // OK and saves the file path, the company name read from it, and the wizard flag.
        Call(wizard, "btnConnect_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.OK, wizard.DialogResult);
        dsQBSync.SettingsRow saved = SavedSettings();
        Assert.Equal(new object[] { CompanyFile, "Sample Masjid", true }, new object[] { saved.QuickBooksFile, saved.QBCompanyName, saved.QBSetupWizard });
    }

    [Fact]
    public void SettingsAreSaved()
    {
        using var settings = new frmSettings();
        // The padded key must be stored trimmed, and the picker's time of day is dropped, leaving
        // only the date.
        Field<TextBox>(settings, "txtMasjidKey").Text = " NEW-KEY ";
        Field<NumericUpDown>(settings, "numSyncTimeInterval").Value = 30;
        Field<DateTimePicker>(settings, "dtpSyncStartDate").Value = new DateTime(2025, 6, 1, 10, 0, 0);

        Call(settings, "btnSave_Click", null, EventArgs.Empty);

        Assert.Equal(DialogResult.OK, settings.DialogResult);
        dsQBSync.SettingsRow saved = SavedSettings();
        Assert.Equal(new object[] { "NEW-KEY", 30, new DateTime(2025, 6, 1) }, new object[] { saved.MasjidKey, saved.SyncTimeInterval, saved.SyncStartDate });
    }

    [Fact]
    public void TheLogScreenListsTheLogNewestFirst()
    {
        Common.TransactionLog(new MdlTransactionLog { TxnType = "Customer", BradavoId = "1", StatusCode = 100 });
        Common.TransactionLog(new MdlTransactionLog { TxnType = "Vendor", BradavoId = "11", StatusCode = 500 });
        using var log = new frmTransactionLog();

        // Showing the form loads the grid. Rows are compared by TxnType, newest first, with the
        // grid's placeholder new row skipped.
        log.Show();

        Assert.Equal(new[] { "Vendor", "Customer" }, Field<DataGridView>(log, "dgvLog").Rows.Cast<DataGridViewRow>()
            .Where(r => !r.IsNewRow).Select(r => (string)r.Cells["TxnType"].Value));
    }
}
