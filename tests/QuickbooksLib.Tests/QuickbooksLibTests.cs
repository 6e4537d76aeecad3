/*
 * Exercises QuickbooksManager and the pager, parser and request base classes against a QuickBooks
 * COM replacement that reads and writes an XML company file. Each test instance copies the sample
 * company to its own temp file, and Dispose closes the manager before deleting that copy. Small
 * nested types plug into the base classes: AccountParser and Pager cover iterated list queries,
 * while ClassParser and ClassAddRequest cover a batch add. RecordingContext wraps the manager to
 * capture what is sent and the iterator ids that come back. HandleRequest needs a prior Connect;
 * BuildRequest works without one but leaves the version empty.
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using QuickbooksLib.Exceptions;
using Xunit;

namespace QuickbooksLib.Tests;

/// <summary>
/// QuickbooksLib's public calls against the QuickBooks stand-in, each test on its own copy of the sample
/// company (the stand-in writes the file).
/// </summary>
public sealed class QuickbooksLibTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test writes only to its own copy.
    /// </summary>
    private readonly string _company = CopySampleCompany();
    private readonly QuickbooksManager _manager = new();

    public void Dispose()
    {
        _manager.Dispose();
        File.Delete(_company);
    }

    [Fact]
    public void ConnectSendAndDisconnect()
    {
        _manager.Connect("QBSync", _company, isReadonly: false);
        Assert.True(_manager.IsConnected);
        Assert.Equal(_company, _manager.CurrentCompanyFile);
        // The version is only known while connected; after Disconnect it goes back to null.
        Assert.Equal("13.0", _manager.LatestSupportedVersion);

        // BuildRequest wraps the single request element into a complete qbXML document;
        // HandleRequest returns the response as text.
        var response = XDocument.Parse(_manager.HandleRequest(_manager.BuildRequest(new XElement("CompanyQueryRq"))));
        Assert.Equal("Sample Masjid", (string?)response.Descendants("CompanyName").Single());

        _manager.Disconnect();
        Assert.False(_manager.IsConnected);
        Assert.Null(_manager.LatestSupportedVersion);
    }

    [Theory]
    [InlineData("", "No company file is configured, so QBSync can only use the company that is already open in QuickBooks.")]
    [InlineData("missing.qbw", "Company file: missing.qbw")]
    public void ConnectFailureExplainsTheUsualCauses(string companyFile, string companyLine)
    {
        // Both an empty path and a missing file fail. The first message line names the
        // company-file situation, and numbered likely causes follow it.
        var ex = Assert.Throws<QuickbooksConnectionException>(() => _manager.Connect("QBSync", companyFile, false));

        Assert.StartsWith("QuickBooks could not be started. " + companyLine + Environment.NewLine, ex.Message);
        Assert.Contains("1. QuickBooks is not open on this computer", ex.Message);
        Assert.Contains("4. QuickBooks Desktop is not installed on this computer.", ex.Message);
        // The underlying COM error is kept as the inner exception, with its HResult unchanged.
        Assert.Equal(unchecked((int)0x80040408), Assert.IsType<COMException>(ex.InnerException).HResult);
        Assert.False(_manager.IsConnected);
    }

    [Fact]
    public void SendingWithoutConnectionIsRefused()
    {
        // The connection check comes before anything is sent.
        var ex = Assert.Throws<QuickbooksConnectionException>(() => _manager.HandleRequest("<QBXML/>"));
        Assert.Equal("Not connected to Quickbooks", ex.Message);
    }

    [Fact]
    public void BuildRequestCarriesSessionVersionAndOnError()
    {
        var request = new XElement("CompanyQueryRq");
        // With no session, LatestSupportedVersion is null, so the qbxml version attribute is
        // empty.
        Assert.Contains("<?qbxml version=\"\"?>", _manager.BuildRequest(request));

        _manager.Connect("QBSync", _company, false);
        var stopping = _manager.BuildRequest(request);
        // The collection overload puts every element into one QBXMLMsgsRq. With stopOnError false,
        // onError becomes continueOnError, while the single-element call keeps the stopOnError
        // default.
        var continuing = XDocument.Parse(_manager.BuildRequest([request, request], stopOnError: false));

        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><?qbxml version=\"13.0\"?>", stopping);
        Assert.Equal("stopOnError", (string?)XDocument.Parse(stopping).Root!.Element("QBXMLMsgsRq")!.Attribute("onError"));
        var msgs = continuing.Root!.Element("QBXMLMsgsRq")!;
        Assert.Equal("continueOnError", (string?)msgs.Attribute("onError"));
        Assert.Equal(2, msgs.Elements("CompanyQueryRq").Count());
    }

    [Fact]
    public void PagerStartsThenContinuesWithTheIteratorId()
    {
        _manager.Connect("QBSync", _company, false);
        var context = new RecordingContext(_manager);
        var pager = new Pager(context, "Account");
        // Five accounts in pages of at most 2 give pages of 2, 2 and 1.
        var filter = new QuickbooksPagerFilter { MaxReturned = 2 };

        var pages = new List<List<Account>>();
        // IsRunning is checked only after a page is read, so the first Next always runs. The loop
        // ends once the pager reports it has stopped.
        do
        {
            pages.Add(pager.Next(new AccountParser(), filter).ToList());
        }
        while (pager.IsRunning);

        Assert.Equal([2, 2, 1], pages.Select(p => p.Count));
        Assert.Equal(["Checking", "Undeposited Funds", "Accounts Payable", "Donations", "Office Supplies"], pages.SelectMany(p => p).Select(a => a.FullName));
        Assert.Equal(("80000004-1704117600", "Income"), (pages[1][1].ListId, pages[1][1].AccountType));
        // After the last page, nothing remains and ReturnCount equals the size of that final page.
        Assert.Equal(0, pager.RemainingCount);
        Assert.Equal(1, pager.ReturnCount);

        var first = context.Requests[0];
        // Only the first query starts an iterator. Every later one continues it, using the id
        // taken from the first response.
        Assert.Equal("Start", (string?)first.Attribute("iterator"));
        Assert.Null(first.Attribute("iteratorID"));
        Assert.Equal(["ListID", "FullName", "AccountType"], first.Elements("IncludeRetElement").Select(e => e.Value));
        Assert.All(context.Requests.Skip(1), rq =>
        {
            Assert.Equal("Continue", (string?)rq.Attribute("iterator"));
            Assert.Equal(context.IteratorIds[0], (string?)rq.Attribute("iteratorID"));
        });
    }

    [Fact]
    public void PagerTakesNoneFoundAsAnEmptyPage()
    {
        _manager.Connect("QBSync", _company, false);
        var pager = new Pager(_manager, "Account");

        // A start date one day in the future matches no account. The none-found status yields an
        // empty page and ends the iteration instead of throwing.
        var page = pager.Next(new AccountParser(), new QuickbooksPagerFilter { FromModifiedDate = DateTime.Now.AddDays(1) });

        Assert.Empty(page);
        Assert.False(pager.IsRunning);
    }

    [Fact]
    public void PagerThrowsOnAnErrorStatus()
    {
        _manager.Connect("QBSync", _company, false);
        var pager = new Pager(_manager, "Invoice");

        // Any error status makes Next throw, and the message starts with the numeric status code.
        var ex = Assert.Throws<QuickbooksRequestException>(() => pager.Next(new AccountParser(), new QuickbooksPagerFilter()));
        Assert.StartsWith("3250 - ", ex.Message);
    }

    [Fact]
    public void BatchResultsComeInRequestIdOrder()
    {
        _manager.Connect("QBSync", _company, false);

        // The requests are written in reverse, yet the results come back sorted by requestID. The
        // sample company already holds "General", so only that add fails, with a null Data.
        var results = new ClassAddRequest(_manager).GetResults([new("Youth"), new("General"), new("Outreach")]).ToList();

        Assert.Equal([1, 2, 3], results.Select(r => r.RequestId));
        Assert.Equal([0, 3100, 0], results.Select(r => r.StatusCode));
        Assert.Equal(["Youth", null, "Outreach"], results.Select(r => r.Data?.FullName));
        Assert.Equal("The name \"General\" of the list element is already in use.", results[1].StatusMessage);
    }

    [Theory]
    [InlineData(false, "<MaxReturned>5</MaxReturned><FromModifiedDate>{0}</FromModifiedDate><ToModifiedDate>{1}</ToModifiedDate>")]
    [InlineData(true, "<MaxReturned>5</MaxReturned><ModifiedDateRangeFilter><FromModifiedDate>{0}</FromModifiedDate><ToModifiedDate>{1}</ToModifiedDate></ModifiedDateRangeFilter>")]
    public void PagerFilterElementsForListAndTransactionQueries(bool forTxnPager, string expected)
    {
        var from = new DateTime(2024, 3, 5, 14, 7, 9);
        var to = from.AddDays(1);
        // The dates are formatted with ToQBDateTime in the expected text too, so this test checks
        // where the elements are placed, not the date format.
        var filter = new QuickbooksPagerFilter { MaxReturned = 5, FromModifiedDate = from, ToModifiedDate = to, ForTxnPager = forTxnPager };

        Assert.Equal(string.Format(expected, from.ToQBDateTime(), to.ToQBDateTime()),
            string.Concat(filter.GetFilterElements().Select(e => e.ToString(SaveOptions.DisableFormatting))));
        // A filter with nothing set produces no elements at all, not even MaxReturned.
        Assert.Empty(new QuickbooksPagerFilter { ForTxnPager = forTxnPager }.GetFilterElements());
    }

    private static string CopySampleCompany()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        // Walks up from the test output folder until the stubs folder is found, and throws once it
        // reaches the filesystem root.
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "Interop.QBXMLRP2Lib", "SampleCompany.xml")))
        {
            dir = dir.Parent ?? throw new FileNotFoundException("SampleCompany.xml not found above the test folder");
        }

        // A GUID name gives every test a file of its own in the temp folder.
        var copy = Path.Combine(Path.GetTempPath(), $"qblib-{Guid.NewGuid():N}.xml");
        File.Copy(Path.Combine(dir.FullName, "stubs", "Interop.QBXMLRP2Lib", "SampleCompany.xml"), copy);
        return copy;
    }

    public sealed class Account(string listId, string fullName, string accountType)
    {
        public string ListId => listId;
        public string FullName => fullName;
        public string AccountType => accountType;
    }

    public sealed class ClassItem(string fullName)
    {
        public string FullName => fullName;
    }

    public class AccountParser : QuickbooksParser<Account>
    {
        /// <summary>
        /// These names are sent as IncludeRetElement entries, in this order, as the first recorded
        /// request shows.
        /// </summary>
        protected override IEnumerable<string> IncludeRetFields => ["ListID", "FullName", "AccountType"];

        public override Account Parse(XElement ret) =>
            new((string)ret.Element("ListID")!, (string)ret.Element("FullName")!, (string)ret.Element("AccountType")!);
    }

    public class Pager(IQuickbooksContext context, string prefix) : QuickbooksPager<Account, AccountParser, QuickbooksPagerFilter>(context)
    {
        /// <summary>
        /// The prefix comes from the constructor, so the same pager can query Account or, to
        /// provoke an error, Invoice.
        /// </summary>
        protected override string Prefix => prefix;
    }

    public class ClassParser : QuickbooksParser<ClassItem>
    {
        protected override IEnumerable<string> IncludeRetFields => [];

        public override ClassItem Parse(XElement ret) => new((string)ret.Element("FullName")!);
    }

    /// <summary>Sends one ClassAddRq per class, numbered in input order but written in reverse.</summary>
    public class ClassAddRequest(IQuickbooksContext context) : QuickbooksRequest<ClassItem, ClassParser>(context, new ClassParser())
    {
        protected override string Prefix => "Class";
        protected override QuickbooksRequestType RequestType => QuickbooksRequestType.Add;

        /// <summary>
        /// requestID is the input position plus one, assigned before Reverse, so the written order
        /// is 3, 2, 1 and the result order has to be restored from the ids.
        /// </summary>
        protected override string GetRequest(IEnumerable<ClassItem> entities) =>
            _quickbooksContext.BuildRequest(
                entities.Select((c, i) => new XElement("ClassAddRq", new XAttribute("requestID", i + 1), new XElement("ClassAdd", new XElement("Name", c.FullName)))).Reverse(),
                stopOnError: false);
    }

    /// <summary>Passes requests through, keeping each request element and each answered iterator id.</summary>
    private sealed class RecordingContext(IQuickbooksContext inner) : IQuickbooksContext
    {
        public List<XElement> Requests { get; } = [];
        public List<string?> IteratorIds { get; } = [];
        public string? CurrentCompanyFile => inner.CurrentCompanyFile;
        public bool IsConnected => inner.IsConnected;
        public string? LatestSupportedVersion => inner.LatestSupportedVersion;

        public string HandleRequest(string requestXml)
        {
            // Records the one request element inside QBXMLMsgsRq; Single throws if a message holds
            // any other number.
            Requests.Add(XDocument.Parse(requestXml).Root!.Element("QBXMLMsgsRq")!.Elements().Single());
            var response = inner.HandleRequest(requestXml);
            // The iterator id is read from the response element and is null when the response has
            // none.
            IteratorIds.Add((string?)XDocument.Parse(response).Root!.Element("QBXMLMsgsRs")!.Elements().Single().Attribute("iteratorID"));
            return response;
        }

        public void Dispose() { }
    }
}
