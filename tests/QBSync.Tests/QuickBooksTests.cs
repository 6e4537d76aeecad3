/*
 * Calls the QuickBooks classes directly, as the sync calls them, against a company file whose
 * session the constructor opens and the web service client. Each test then checks the company
 * file's records and the service's stored records. The tests cover customers and vendors whose
 * names clash with the other list and are added under a name with an id appended, missing
 * references of a sales receipt or check that are added before a retry, voiding, a batch deposit
 * built from staging rows, the account watermark filter, and the customer CSV export. Progress
 * messages the classes report through the shared worker are collected into a list for the
 * assertions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QBSync.Data;
using QBSync.QuickBooks;
using QBSync.WebService;
using Xunit;

namespace QBSync.Tests;

/// <summary>The QuickBooks classes as the sync calls them, against both stand-ins (run under Xvfb).</summary>
public class QuickBooksTests : SyncEnvironment
{
    /// <summary>
    /// Passed as the modified-since date to every service query here.
    /// </summary>
    static readonly DateTime Since = new DateTime(2024, 1, 1);
    /// <summary>
    /// ReportProgress throws unless WorkerReportsProgress is true. The worker is never started; it
    /// is only handed to the classes for their progress reports.
    /// </summary>
    readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
    readonly List<string> progress = new List<string>();
    readonly BradavoCustom service;
    readonly MdlTransactionLog log = new MdlTransactionLog();

    public QuickBooksTests()
    {
        // Because the worker is never started, ReportProgress raises this handler synchronously,
        // so a message is already in the list when the reporting call returns.
        worker.ProgressChanged += (s, e) => progress.Add((string)e.UserState);
        // Opens the shared QBConnection session on this test's company file before any class sends
        // a request.
        QBConnection.StartQBSession(CompanyFile);
        service = new BradavoCustom(); // after the base class has pointed the URL at the stand-in
    }

    /// <summary>
    /// Fetches one page of sales with the paging arguments 0 and 50 and keeps the lines of one
    /// transaction, identified by transaction_master_id.
    /// </summary>
    List<Sale> Sales(int id) => service.GetSalesFromModifiedDate(Key, Since, 0, 50).Where(s => s.transaction_master_id == id).ToList();

    string[] CompanyNames(string ret) => Company(ret).Select(r => (string)r.Element("FullName")).ToArray();

    static string Txn(XElement record) => (string)record.Element("qb_txn_id");

    [Fact]
    public void ANewCustomerWhoseNameAVendorUsesIsAddedUnderANumberedName()
    {
        // The vendor is added first, so the customer's display name is already taken in the vendor
        // list.
        Vendor vendor = service.GetVendorsFromModifiedDate(Key, Since).Single(v => v.vendor_id == 11);
        new Vendors().QBAddVendor(vendor, "", worker, new MdlTransactionLog());
        Customer customer = service.GetCustomersFromModifiedDateV2(Key, Since, 0, 50).Single(c => c.fin_customer_id == 4);

        new Customers().QBAddCustomer(customer, "", worker, log);

        XElement added = Company("CustomerRet").Single();
        Assert.Equal("City Office Supply 4", (string)added.Element("Name"));
        Assert.Equal(100, log.StatusCode);
        Assert.Equal((string)added.Element("ListID"), (string)Service("Customer").Single(c => (string)c.Element("fin_customer_id") == "4").Element("qb_list_id"));

        // Found under the numbered name, the customer is updated, and its receipt refers to it.
        Assert.True(new Customers().QBAddCustomer(customer, "", worker, new MdlTransactionLog()));
        List<Sale> receipt = Sales(104);
        // The receipt names the customer by the display name without its number. The class must
        // resolve that to the numbered customer, so the CustomerRef carries its ListID.
        receipt.ForEach(s => { s.customer_id = 4; s.display_as = "City Office Supply"; });
        new SalesReceipts().AddSalesReceipt(receipt, worker, log);
        Assert.Equal((string)added.Element("ListID"), (string)Company("SalesReceiptRet").Single().Element("CustomerRef").Element("ListID"));
    }

    [Fact]
    public void ACustomerAddedByNameIsRetriedOnceUnderANumberedName()
    {
        Vendor vendor = service.GetVendorsFromModifiedDate(Key, Since).Single(v => v.vendor_id == 11);
        new Vendors().QBAddVendor(vendor, "", worker, new MdlTransactionLog());
        // Passing "4" makes the second vendor's name carry " 4", so both the plain name and the
        // numbered name the customer would try are already taken.
        new Vendors().QBAddVendor(vendor, "4", worker, new MdlTransactionLog());

        // Vendors hold "City Office Supply" and the retry's "City Office Supply 4": no third try.
        Assert.Equal("", new Customers().QBAddCustomer("City Office Supply", 0, 4, worker, log));
        // The empty return marks failure, and nothing was added to the customer list.
        Assert.Empty(Company("CustomerRet"));
    }

    [Fact]
    public void ABillsVendorWhoseLongNameACustomerUsesIsAddedUnderANumberedName()
    {
        const string name = "Metro Utilities and Municipal Water Services";
        // A customer takes the long name first, so the vendor must fall back to a numbered name.
        new Customers().QBAddCustomer(name, 0, 0, worker, new MdlTransactionLog());
        Bill bill = service.GetBillsFromModifiedDate(Key, Since, 0, 50).First(b => b.vendor_id == 12);
        bill.display_as = name;

        Assert.True(new Vendors().QBAddVendor(bill, "", worker, log));
        // The 45-character name is cut to its first 38 characters and " 12" from vendor 12's id is
        // appended, giving 41 characters.
        Assert.Equal(name.Substring(0, 38) + " 12", (string)Company("VendorRet").Single().Element("Name"));
    }

    [Fact]
    public void EveryMissingReferenceOfASalesReceiptIsAddedAndItIsRetried()
    {
        // The sample receipt lacks its customer, class "Ramadan" and deposit account; here the
        // deposit account's parent and the line's item (and the item's account) are missing too;
        // the item's name is cut to 31 characters.
        List<Sale> receipt = Sales(101);
        // A two-level mapping whose parent does not exist yet, so both the parent and the child
        // account must be added, parent first.
        receipt[0].account_mapping = "Bank Accounts:Savings";
        // A 36-character name: its 31-character cut ends in a space, and the stored item name is
        // the 30 characters before that space.
        receipt[1].account_name = "Zakat and Sadaqah Fund for the Needy";
        receipt[1].account_mapping = "Zakat Fund";

        new SalesReceipts().AddSalesReceipt(receipt, worker, log);

        XElement added = Company("SalesReceiptRet").Single();
        Assert.Equal(100, log.StatusCode);
        Assert.Equal("Bank Accounts:Savings", (string)added.Element("DepositToAccountRef").Element("FullName"));
        // Skip(5) passes over the accounts the company file already holds. The three added are the
        // two bank accounts, parent before child, and the income account for the item.
        Assert.Equal(new[] { "Bank", "Bank", "Income" }, Company("AccountRet").Skip(5).Select(a => (string)a.Element("AccountType")));
        Assert.Equal(new[] { "Bank Accounts", "Bank Accounts:Savings", "Zakat Fund" }, CompanyNames("AccountRet").Skip(5));
        Assert.Equal("Zakat Fund", (string)Company("ItemServiceRet").Single(i => (string)i.Element("Name") == "Zakat and Sadaqah Fund for the").Element("SalesOrPurchase").Element("AccountRef").Element("FullName"));
        Assert.Contains("Ramadan", CompanyNames("ClassRet"));
        // Every line of sale 101 gets the new receipt's TxnID written back on the service.
        Assert.All(Service("Sale").Where(s => (string)s.Element("transaction_master_id") == "101"), s => Assert.Equal((string)added.Element("TxnID"), Txn(s)));
    }

    [Fact]
    public void AMissingClassOfACheckIsAddedUnderItsParentAndTheCheckRetriedThenUpdated()
    {
        List<Bill> check = service.GetBillsFromModifiedDate(Key, Since, 0, 50).Where(b => b.transaction_master_id == 402).ToList();
        // The line's class sits under a parent that does not exist yet, so the retry must add
        // "Programs" before "Programs:Youth Program".
        check[1].class_name = "Programs:Youth Program";

        new Checks().AddCheck(check, worker, log);

        Assert.Equal(100, log.StatusCode);
        Assert.Equal(new[] { "General", "Programs", "Programs:Youth Program" }, CompanyNames("ClassRet"));
        Assert.Equal("Programs:Youth Program", (string)Company("CheckRet").Single().Descendants("ClassRef").Single().Element("FullName"));

        // Its lines name no customer: the payee is a vendor.
        check.ForEach(b => b.qb_txn_id = (string)Company("CheckRet").Single().Element("TxnID"));
        // UpdateCheck finds the check through the qb_txn_id set on each line just above.
        Assert.True(new Checks().UpdateCheck(check, worker, new MdlTransactionLog()));
        Assert.Empty(Company("CheckRet").Single().Descendants("CustomerRef"));
    }

    [Fact]
    public void AVoidedTransactionIsVoidedInQuickBooksAndWrittenBackOrRefusedWhenQuickBooksLacksIt()
    {
        // Adds sale 102 as a journal entry and records its TxnID on the service with a status
        // message, so the void has an existing transaction to act on and a message to replace.
        new JournalEntry().AddJournalEntry(Sales(102), worker, new MdlTransactionLog());
        string txnId = (string)Company("JournalEntryRet").Single().Element("TxnID");
        service.UpdateSaleQBTxnID(Key, 102, txnId, "as an earlier sync left it");

        QBTransaction.VoidTxn("JournalEntry", txnId, 102, worker, log);

        XElement voided = Company("JournalEntryRet").Single();
        Assert.StartsWith("VOID:", (string)voided.Element("Memo"));
        Assert.All(voided.Descendants("Amount"), a => Assert.Equal("0.00", a.Value));
        // The log gets success, a description naming the transaction type, the voided TxnID, and
        // IsEdit set to true.
        Assert.Equal((100, "JournalEntry Voided", txnId, true), (log.StatusCode, log.StatusDesc, log.QBId, log.IsEdit));
        Assert.Contains("JournalEntry Voided Successfully", progress);
        // After the void, the service's message for every line of the sale is replaced with
        // "Status OK".
        Assert.All(Service("Sale").Where(s => (string)s.Element("transaction_master_id") == "102"), s => Assert.Equal("Status OK", (string)s.Attribute("qb_error_msg")));

        // Sample sale 103 was voided at the source after a sync into another company file.
        var refused = new MdlTransactionLog();
        // This TxnID is not in the company file. QuickBooks' not-found error is logged as a
        // failure, and the service record is left without a message.
        QBTransaction.VoidTxn("SalesReceipt", "1A-1700000000", 103, worker, refused);

        Assert.Equal(500, refused.StatusCode);
        Assert.Contains("cannot be found", refused.StatusDesc);
        Assert.Null(Service("Sale").Single(s => (string)s.Element("transaction_master_id") == "103").Attribute("qb_error_msg"));
    }

    [Fact]
    public void ADepositGroupIsPostedAsOneBatchDepositAndItsIdsWrittenBack()
    {
        // Amounts keep their decimal point under a culture with a decimal comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE, 100 would format as "100,00", but the amounts must arrive as "100.00". The
        // finally block restores the culture even if posting throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The two sample deposits, staged as one group: same day, account and payment method.
        var ds = new dsQBSync { EnforceConstraints = false };
        // Each service deposit becomes one staging row with the same date and payment method, so
        // together they form a single group.
        foreach (Deposit d in service.GetDepositsFromModifiedDate(Key, Since, 0, 100))
        {
            dsQBSync.tmpDepositRow row = ds.tmpDeposit.NewtmpDepositRow();
            row.Id = d.id;
            row.transaction_master_id = d.transaction_master_id;
            row.transaction_date = "2026-02-13";
            row.dr = d.dr;
            row.cr = d.cr;
            row.account_name = d.account_name;
            row.account_mapping = d.account_mapping;
            row.memo_of_detail = d.memo_of_detail;
            row.other_reference_of_detail = d.other_reference_of_detail;
            row.payment_method = 2;
            row.class_name = d.class_name;
            row.display_as = d.display_as + " "; // trimmed where it is sent
            row.contact_id = d.contact_id;
            row.customer_id = d.customer_id;
            ds.tmpDeposit.AddtmpDepositRow(row);
        }

        try { new Deposits().AddBatchDeposit(ds.tmpDeposit, worker, log); }
        finally { CultureInfo.CurrentCulture = culture; }

        XElement deposit = Company("DepositRet").Single();
        Assert.Equal(100, log.StatusCode);
        // Lines keep the staging order and name each customer by its trimmed display name.
        Assert.Equal(new[] { "Ahmed Ali", "Fatima Khan" }, deposit.Elements("DepositLineRet").Select(l => (string)l.Element("EntityRef").Element("FullName")));
        Assert.Equal(new[] { "100.00", "250.00" }, deposit.Elements("DepositLineRet").Select(l => (string)l.Element("Amount")));
        // Every deposit record on the service gets the single deposit's TxnID.
        Assert.All(Service("Deposit"), d => Assert.Equal((string)deposit.Element("TxnID"), Txn(d)));
    }

    [Fact]
    public void OnlyAccountsModifiedSinceTheWatermarkAreSentToTheService()
    {
        // One minute before now, so of all the accounts only the one added next falls after it and
        // is sent.
        DateTime watermark = DateTime.Now.AddMinutes(-1);
        new Accounts().AddAccount("Building Fund", "", "Equity", worker, log);

        // The watermark is passed in the sortable "s" format, year first, down to whole seconds.
        new Accounts().ImportAccounts(watermark.ToString("s"), worker);

        XElement sent = Service("Account").Single();
        XElement added = Company("AccountRet").Last();
        // The sent record carries the key, the new account's ListID, its name and type, and an
        // empty account number.
        Assert.Equal(new[] { Key, (string)added.Element("ListID"), "Building Fund", "Equity", "" },
            new[] { "masjid_key", "qb_list_id", "account_name", "account_type", "account_number" }.Select(f => (string)sent.Element(f)));
    }

    [Fact]
    public void CustomersAreExportedToCsvWithInvalidFieldsLeftBlank()
    {
        // The city, phone and email fail the validators. In the export the city and email come out
        // blank and the phone column holds a fixed placeholder.
        new Customers().QBAddCustomer(new Customer
        {
            first_name = "Ahmed", last_name = "Ali", display_as = "Ahmed Ali", status = "ACTIVE", address1 = "12 Elm Street, Apt 4",
            city = "Springfield 9", state = "IL", zipcode = "62701", phone = "call me", email = "ahmed at example.com",
        }, "", worker, log);
        string listId = (string)Company("CustomerRet").Single().Element("ListID");
        // GetTempFileName creates an empty file, which the export overwrites; the file is deleted
        // once it has been read.
        string file = Path.GetTempFileName();

        new Customers().ExportCustomer(new ProgressBar()).ExportToFile(file);

        string[] lines = File.ReadAllLines(file);
        File.Delete(file);
        // The address contains a comma, so it is quoted. The last column is the customer's
        // QuickBooks ListID.
        Assert.Equal(new[]
        {
            "First Name,Last Name,Spouse First Name,Spouse Last Name,Company Name,Display As,Address1,Address2,City,Zipcode,State,Country,Phone,Cell,Email,QB Customer ID",
            $"Ahmed,Ali,,,,Ahmed Ali,\"12 Elm Street, Apt 4\",,,62701,IL,,(111-111-1111),,,{listId}",
        }, lines);
    }
}
