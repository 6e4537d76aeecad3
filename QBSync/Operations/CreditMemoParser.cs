/*
 * Turns one credit memo return element from a QuickBooks response into a CreditMemoModel that
 * holds the header, its lines and its linked transactions. IncludeRetFields names the elements the
 * response should carry. Parse reads them with nullable XElement casts, so a missing element gives
 * null instead of throwing. Every line and linked-transaction row gets the header's TxnID as
 * IDKEY, which ties it back to its memo.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations
{
    public class CreditMemoParser : QuickbooksParser<CreditMemoSyncOperation.CreditMemoModel>
    {
        /// <summary>
        /// Each name here is an element that Parse reads. CreditMemoLineRet and LinkedTxn are the
        /// repeating groups that become the two lists.
        /// </summary>
        protected override IEnumerable<string> IncludeRetFields => new[]
        {
            "TxnID",
            "EditSequence",
            "TimeCreated",
            "TimeModified",
            "TxnDate",
            "TxnNumber",
            "RefNumber",
            "Memo",
            "TotalAmount",
            "CustomerRef",
            "CreditMemoLineRet",
            "LinkedTxn",
        };

        public override CreditMemoSyncOperation.CreditMemoModel Parse(XElement ret)
        {
            var txnId = (string?)ret.Element("TxnID");
            // CustomerRef may be absent, so its ListID and FullName are read through ?. and stay
            // null in that case.
            var customerRef = ret.Element("CustomerRef");

            // Descendants collects matching elements at any depth, not only direct children.
            // Quantity is cast to decimal before int so that a fractional value parses and is
            // truncated, for example "2.75" becomes 2, where a direct int cast would throw.
            return new CreditMemoSyncOperation.CreditMemoModel
            {
                CreditMemo = new Models.CreditMemo
                {
                    TxnID = txnId,
                    EditSequence = (string?)ret.Element("EditSequence"),
                    TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                    TimeModified = (DateTime?)ret.Element("TimeModified"),
                    TxnDate = (DateTime?)ret.Element("TxnDate"),
                    TxnNumber = (int?)ret.Element("TxnNumber"),
                    RefNumber = (string?)ret.Element("RefNumber"),
                    Memo = (string?)ret.Element("Memo"),
                    TotalAmount = (decimal?)ret.Element("TotalAmount"),
                    CustomerRef_ListID = (string?)customerRef?.Element("ListID"),
                    CustomerRef_FullName = (string?)customerRef?.Element("FullName")
                },

                CreditMemoLines = ret.Descendants("CreditMemoLineRet").Select(line => new { line, itemRef = line.Element("ItemRef") }).Select(a => new CreditMemoLineDetail
                {
                    IDKEY = txnId,
                    TxnLineID = (string?)a.line.Element("TxnLineID"),
                    ItemRef_ListID = (string?)a.itemRef?.Element("ListID"),
                    ItemRef_FullName = (string?)a.itemRef?.Element("FullName"),
                    Desc = (string?)a.line.Element("Desc"),
                    Quantity = (int?)(decimal?)a.line.Element("Quantity"),
                    Rate = (decimal?)a.line.Element("Rate"),
                    Amount = (decimal?)a.line.Element("Amount")
                }).ToList(),

                LinkedTxnDetails = ret.Descendants("LinkedTxn").Select(txn => new LinkedTxnDetail
                {
                    IDKEY = txnId,
                    TxnID = (string?)txn.Element("TxnID"),
                    TxnType = (string?)txn.Element("TxnType"),
                    TxnDate = (DateTime?)txn.Element("TxnDate"),
                    RefNumber = (string?)txn.Element("RefNumber"),
                    LinkType = (string?)txn.Element("LinkType"),
                    Amount = (decimal?)txn.Element("Amount")
                }).ToList()
            };
        }
    }
}
