/*
 * Converts one QuickBooks invoice return element into an InvoiceModel with the header fields, line
 * items from every InvoiceLineRet and linked transactions from every LinkedTxn. Each child row is
 * keyed to the invoice's TxnID through IDKEY.
 */
using QBSync.Models;

using QuickbooksLib;

using System.Globalization;
using System.Xml.Linq;

using static QBSync.Operations.InvoiceSyncOperation;

namespace QBSync.Operations;

public class InvoiceParser : QuickbooksParser<InvoiceModel>
{
    /// <summary>
    /// Parse builds child rows from InvoiceLineRet and LinkedTxn, so both are listed here alongside
    /// the header fields.
    /// </summary>
    protected override IEnumerable<string> IncludeRetFields => [
            "TxnID",
            "EditSequence",
            "TimeCreated",
            "TimeModified",
            "TxnDate",
            "TxnNumber",
            "RefNumber",
            "CustomerRef",
            "Subtotal",
            "AppliedAmount",
            "BalanceRemaining",
            "IsPaid",
            "InvoiceLineRet",
            "LinkedTxn",
        ];

    public override InvoiceModel Parse(XElement ret)
    {

        // Captured once so that line rows and linked-transaction rows share the parent key; it is
        // null if TxnID is absent.
        var txnId = (string)ret.Element("TxnID");
        // Kept as an element so that a missing CustomerRef leaves both ListID and FullName null
        // through the null-conditional access.
        var customerRef = ret.Element("CustomerRef");

        // Descendants searches at any depth, so a matching element nested anywhere inside the
        // return element becomes a row, not only direct children.
        return new InvoiceModel
        {
            Invoice = new()
            {
                TxnID = txnId,
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                TxnDate = (DateTime?)ret.Element("TxnDate"),
                TxnNumber = (int?)ret.Element("TxnNumber"),
                RefNumber = (string)ret.Element("RefNumber"),

                CustomerRef_ListID = (string)customerRef?.Element("ListID"),
                CustomerRef_FullName = (string)customerRef?.Element("FullName"),

                Subtotal = (decimal?)ret.Element("Subtotal"),
                AppliedAmount = (decimal?)ret.Element("AppliedAmount"),
                BalanceRemaining = (decimal?)ret.Element("BalanceRemaining"),
                IsPaid = (bool?)ret.Element("IsPaid"),

            },
            InvoiceLines = ret.Descendants("InvoiceLineRet")
                .Select(line => new
                {
                    line,
                    itemRef = line.Element("ItemRef"),
                })
                .Select(a => new
                {
                    a.line,
                    a.itemRef,
                    quantity = (string)a.line.Element("Quantity")
                })
                .Select(a =>
                {
                    // Quantity is parsed as invariant-culture text with the Number style and then
                    // cast to int, which drops the fraction: "2.75" becomes 2 and "-1.5" becomes
                    // -1. Missing or unparsable text gives null, and a value beyond the int range
                    // makes the cast throw OverflowException.
                    return new InvoiceLineDetail
                    {
                        IDKEY = txnId,
                        TxnLineID = (string)a.line.Element("TxnLineID"),

                        ItemRef_ListID = (string)a.itemRef?.Element("ListID"),
                        ItemRef_FullName = (string)a.itemRef?.Element("FullName"),
                        Desc = (string)a.line.Element("Desc"),
                        Quantity = decimal.TryParse(a.quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out var q) ? (int)q : null,
                        Rate = (decimal?)a.line.Element("Rate"),
                        Amount = (decimal?)a.line.Element("Amount"),
                    };
                })
                .ToList(),

            LinkedTxnDetails = [.. ret.Descendants("LinkedTxn")
            .Select(txn => new LinkedTxnDetail
            {
                IDKEY = txnId,
                TxnID = (string)txn.Element("TxnID"),
                TxnType = (string)txn.Element("TxnType"),
                TxnDate = (DateTime?)txn.Element("TxnDate"),
                RefNumber = (string)txn.Element("RefNumber"),
                LinkType = (string)txn.Element("LinkType"),
                Amount = (decimal?)txn.Element("Amount"),
            })],
        };
    }
}
