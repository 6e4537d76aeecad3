/*
 * Checks the shared helpers in Common: log entries written by Common.TransactionLog and read back
 * through the table adapter newest first, string truncation, the account-type and payment-method
 * lookups, and the validators that guard CSV export fields. DatabaseTest gives each test its own
 * database, so the log holds only the entries written here.
 */
using System.Data;
using System.Linq;
using QBSync.Data;
using QBSync.Data.dsQBSyncTableAdapters;
using Xunit;

namespace QBSync.Tests;

public class CommonTests : DatabaseTest
{
    [Fact]
    public void TransactionLogEntriesAreWrittenAndReadBackNewestFirst()
    {
        // The first entry sets no QBId or QBRefNumber, and the second sets every field except
        // QBId, so that column must come back as DBNull.
        Common.TransactionLog(new MdlTransactionLog { TxnType = "Customer", BradavoId = "1", StatusCode = (int)MdlTransactionLog.StatusCodes.Success });
        Common.TransactionLog(new MdlTransactionLog
        {
            TxnType = "Deposit", BradavoId = "42", IsEdit = true, SyncDetail = "Deposit to Account: Checking",
            StatusCode = (int)MdlTransactionLog.StatusCodes.Failed, StatusDesc = "Account mapping is not defined", QBRefNumber = "R-1"
        });

        var ds = new dsQBSync();
        new TransactionLogTableAdapter().Fill(ds.TransactionLog);

        Assert.Equal(2, ds.TransactionLog.Rows.Count);
        DataRow newest = ds.TransactionLog.Rows[0];
        // Eight columns are read by name into one sequence, so a wrong value in any of them fails
        // this single assertion; the Failed status is stored as 500.
        Assert.Equal(new object[] { "Deposit", "42", true, "Deposit to Account: Checking", 500, "Account mapping is not defined", System.DBNull.Value, "R-1" },
            new[] { "TxnType", "BradavoId", "IsEdit", "SyncDetail", "StatusCode", "StatusDesc", "QBId", "QBRefNumber" }.Select(c => newest[c]));
        Assert.Equal("Customer", ds.TransactionLog.Rows[1]["TxnType"]);
    }

    /// <summary>
    /// Truncate keeps at most max characters: the first name cut to 6 gives "Sample", a value
    /// shorter than the limit comes back whole, and null becomes an empty string.
    /// </summary>
    [Theory]
    [InlineData("Sample Masjid Donor", 6, "Sample")]
    [InlineData("Cash", 11, "Cash")]
    [InlineData(null, 25, "")]
    public void TruncateCutsToTheLimit(string value, int max, string expected) => Assert.Equal(expected, Common.Truncate(value, max));

    /// <summary>
    /// The cases trace the lookup order: subtype "Bank" decides alone; "Checking" is not matched,
    /// so type "Current Asset" gives OtherCurrentAsset; a null subtype with type "Other" falls
    /// through to the head; and nothing matched gives an empty string.
    /// </summary>
    [Theory]
    [InlineData("Bank", "Current Asset", "Asset", "Bank")]
    [InlineData("Checking", "Current Asset", "Asset", "OtherCurrentAsset")]
    [InlineData(null, "Other", "Expense", "Expense")]
    [InlineData("", "", "Other", "")]
    public void GetAccountTypeMapsBySubtypeThenTypeThenHead(string subtype, string type, string head, string expected)
        => Assert.Equal(expected, Common.GetAccountType(subtype, type, head));

    [Theory]
    [InlineData(2, "Check")]
    [InlineData(0, "")]
    public void GetPaymentMethodNamesTheServiceIds(int id, string expected) => Assert.Equal(expected, Common.GetPaymentMethod(id));

    [Fact]
    public void CsvExportChecksAcceptEmptyAndPlainValuesOnly()
    {
        // An empty value passes, so blank CSV fields are allowed, while markup in a name and an
        // email whose domain has no dot fail.
        Assert.True(Common.isValidName("O'Brien & Sons, Inc.") && Common.isValidName(""));
        Assert.False(Common.isValidName("<b>Ali</b>"));
        Assert.True(Common.isValidPhone("(111-111-1111)") && Common.isValidZipCode("12345-6789") && Common.isValidStateCountry("New York"));
        Assert.False(Common.isValidPhone("call me") || Common.isValidCity("Springfield 2"));
        Assert.True(Common.isValidEmail("a.b@example.org") && Common.isValidEmail(""));
        Assert.False(Common.isValidEmail("a.b@example"));
    }
}
