/*
 * Turns one ReceivePayment response element into a ReceivePaymentModel. The model holds the
 * payment header and a nested list of the transactions the payment was applied to, each carrying
 * its own linked transactions. Child records are tied to their parent through IDKEY, so the tree
 * can be rebuilt once the rows are flattened. Missing elements become null because XElement's
 * explicit casts return null for a null element.
 */
using QBSync.Models;
using QuickbooksLib;
using System.Xml.Linq;

namespace QBSync.Operations;

public class ReceivePaymentParser : QuickbooksParser<ReceivePaymentSyncOperation.ReceivePaymentModel>
{
    protected override IEnumerable<string> IncludeRetFields => new[]{
        "TxnID", "EditSequence", "TimeCreated", "TimeModified", "TxnDate", "TxnNumber", "RefNumber", "TotalAmount", "AppliedToTxnRet"};

    public override ReceivePaymentSyncOperation.ReceivePaymentModel Parse(XElement ret)
    {
        // The payment's TxnID is read once because it is reused as the IDKEY of every
        // applied-transaction row below.
        var txnId = (string)ret.Element("TxnID");
        var customer = ret.Element("CustomerRef");

        // Descendants matches AppliedToTxnRet at any depth. Each LinkedTxn inside one is keyed by
        // the applied transaction's TxnID, not the payment's. For example, a payment applied to
        // two invoices, each with one LinkedTxn, yields two AppliedToTxnDetailModel entries whose
        // IDKEY is the payment ID. Each of those holds one LinkedTxnDetail whose IDKEY is that
        // invoice's ID.
        return new ReceivePaymentSyncOperation.ReceivePaymentModel()
        {
            ReceivePayment = new ReceivePayment
            {
                TxnID = txnId,
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                TxnDate = (DateTime?)ret.Element("TxnDate"),
                TxnNumber = (int?)ret.Element("TxnNumber"),
                RefNumber = (string)ret.Element("RefNumber"),
                TotalAmount = (decimal?)ret.Element("TotalAmount"),
            },
            AppliedToTxnDetailModels = ret.Descendants("AppliedToTxnRet")
                .Select(txn => new {
                    txn,
                    appliedTxnId = (string)txn.Element("TxnID"),
                })
                .Select(a => new ReceivePaymentSyncOperation.AppliedToTxnDetailModel{
                    AppliedToTxnDetail = new AppliedToTxnDetail
                    {
                        IDKEY = txnId,
                        TxnID = a.appliedTxnId,
                        TxnType = (string)a.txn.Element("TxnType"),
                        TxnDate = (DateTime?)a.txn.Element("TxnDate"),
                        RefNumber = (string)a.txn.Element("RefNumber"),
                        BalanceRemaining = (decimal?)a.txn.Element("BalanceRemaining"),
                        Amount = (decimal?)a.txn.Element("Amount"),
                        DiscountAmount = (decimal?)a.txn.Element("DiscountAmount"),
                    },
                    LinkedTxnDetails = a.txn.Descendants("LinkedTxn")
                        .Select(linkedTxn => new LinkedTxnDetail
                        {
                            IDKEY = a.appliedTxnId,
                            TxnID = (string)linkedTxn.Element("TxnID"),
                            TxnType = (string)linkedTxn.Element("TxnType"),
                            TxnDate = (DateTime?)linkedTxn.Element("TxnDate"),
                            RefNumber = (string)linkedTxn.Element("RefNumber"),
                            LinkType = (string)linkedTxn.Element("LinkType"),
                            Amount = (decimal?)linkedTxn.Element("Amount"),
                        }).ToList()
                }).ToList()
        };
    }

}
