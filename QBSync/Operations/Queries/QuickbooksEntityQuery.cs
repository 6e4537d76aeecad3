/*
 * Fetches the current ListID and EditSequence of chosen list records of one entity type. It builds
 * a single query request, sends it through the context and reads the matching response block.
 */
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations.Queries
{
    public class QuickbooksEntityQuery
    {
        private readonly IQuickbooksContext _quickbooksContext;
        public QuickbooksEntityQuery(IQuickbooksContext quickbooksContext)
        {
            _quickbooksContext = quickbooksContext;
        }
        public IEnumerable<QuickbooksEntity> GetResults(string entityType, IEnumerable<string> listIDs)
        {
            // Element names are derived from the type, so "Vendor" yields VendorQueryRq, and the
            // reply is read from VendorQueryRs and VendorRet. IncludeRetElement limits each
            // returned record to the two fields.
            var request = new XElement(entityType + "QueryRq",
                new XAttribute("metaData", "MetaDataAndResponseData"),
                listIDs.Select(listID => new XElement("ListID", listID)),
                new XElement("IncludeRetElement", "ListID"),
                new XElement("IncludeRetElement", "EditSequence")
                );

            // Single throws unless the reply holds exactly one QueryRs block. The status fields
            // are filled but not examined here; only Data is returned.
            var response = XDocument.Parse(_quickbooksContext.HandleRequest(_quickbooksContext.BuildRequest(request, true))).Descendants(entityType + "QueryRs").Select(res =>
                new QuickbooksResponse<IEnumerable<QuickbooksEntity>>
                {
                    StatusCode = (int)res.Attribute("statusCode"),
                    StatusSeverity = (string)res.Attribute("statusSeverity"),
                    StatusMessage = (string)res.Attribute("statusMessage"),
                    Data = res.Descendants(entityType + "Ret").Select(ret => new QuickbooksEntity
                    {
                        ListID = (string)ret.Element("ListID"),
                        EditSequence = (string)ret.Element("EditSequence"),
                    }).ToList()
                }).Single();

            return response.Data;
        }
    }
    public class QuickbooksEntity
    {
        public string ListID { get; set; }
        public string EditSequence { get; set; }
    }
}
