/*
 * Turns one VendorCredit response element into a VendorCreditModel. The model holds the credit
 * header and a flat list of its linked transactions, each keyed back to the credit by IDKEY.
 * Missing elements become null through XElement's explicit casts.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations;

public class VendorCreditParser : QuickbooksParser<VendorCreditSyncOperation.VendorCreditModel>
{
    protected override IEnumerable<string> IncludeRetFields => new[]{
        "TxnID", "EditSequence", "TimeCreated", "TimeModified", "TxnDate", "TxnNumber", "RefNumber", "Memo", "VendorRef", "LinkedTxn"};

    public override VendorCreditSyncOperation.VendorCreditModel Parse(XElement ret)
    {
        var txnId = (string)ret.Element("TxnID");
        // VendorRef may be absent. In that case the null-conditional reads below leave both vendor
        // fields null instead of throwing.
        var vendorRef = ret.Element("VendorRef");

        // Descendants collects LinkedTxn elements at any depth. A credit linked to three bills
        // yields three LinkedTxnDetail rows, all with IDKEY equal to this credit's TxnID, and a
        // credit with no links yields an empty list.
        return new VendorCreditSyncOperation.VendorCreditModel()
        {
            VendorCredit = new VendorCredit
            {
                TxnID = txnId,
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                TxnDate = (DateTime?)ret.Element("TxnDate"),
                TxnNumber = (int?)ret.Element("TxnNumber"),
                RefNumber = (string)ret.Element("RefNumber"),
                Memo = (string)ret.Element("Memo"),
                VendorRef_ListID = (string)vendorRef?.Element("ListID"),
                VendorRef_FullName = (string)vendorRef?.Element("FullName")
            },
            LinkedTxnDetails = ret.Descendants("LinkedTxn").Select(txn =>
            new LinkedTxnDetail
            {
                IDKEY = txnId,
                TxnID = (string)txn.Element("TxnID"),
                TxnType = (string)txn.Element("TxnType"),
                TxnDate = (DateTime?)txn.Element("TxnDate"),
                RefNumber = (string)txn.Element("RefNumber"),
                LinkType = (string)txn.Element("LinkType"),
                Amount = (decimal?)txn.Element("Amount"),
            })
                .ToList()
        };
    }
}
