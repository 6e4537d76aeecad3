/*
 * Turns one check Ret element into a CheckModel. The check's own fields go into a Check, and each
 * LinkedTxn element becomes a LinkedTxnDetail tied back to the check by its TxnID.
 */
using QBSync.Models;
using QuickbooksLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QBSync.Operations;

public class CheckParser : QuickbooksParser<CheckSyncOperation.CheckModel>
{
    /// <summary>
    /// Names the top-level elements that Parse reads, including the AccountRef, PayeeEntityRef and
    /// LinkedTxn groups whose children are read below.
    /// </summary>
    protected override IEnumerable<string> IncludeRetFields => [
        "TxnID",
        "EditSequence",
        "TimeCreated",
        "TimeModified",
        "TxnDate",
        "TxnNumber",
        "RefNumber",
        "Memo",
        "AccountRef",
        "PayeeEntityRef",
        "Amount",
        "LinkedTxn"
    ];

    public override CheckSyncOperation.CheckModel Parse(XElement ret)
    {
        // This value is read once and reused as IDKEY on every linked transaction, so each detail
        // row points back to this check. A missing TxnID gives null.
        var txnId = (string)ret.Element("TxnID");

        // Either reference may be absent. The null-conditional reads below then give a null ListID
        // and FullName instead of throwing.
        var accountRefElement = ret.Element("AccountRef");
        var payeeEntityRefElement = ret.Element("PayeeEntityRef");

        // A missing element casts to null. A present date, integer or decimal whose text does not
        // parse throws a FormatException. Descendants matches LinkedTxn at any depth, and a check
        // with none gets an empty list, not null.
        return new CheckSyncOperation.CheckModel()
        {
            Check = new Check()
            {
                TxnID = txnId,
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                TxnDate = (DateTime?)ret.Element("TxnDate"),
                TxnNumber = (int?)ret.Element("TxnNumber"),
                RefNumber = (string)ret.Element("RefNumber"),
                Amount = (decimal?)ret.Element("Amount"),
                Memo = (string)ret.Element("Memo"),
                AccountRef_ListID = (string?)accountRefElement?.Element("ListID"),
                AccountRef_FullName = (string?)accountRefElement?.Element("FullName"),
                PayeeEntityRef_ListID = (string?)payeeEntityRefElement?.Element("ListID"),
                PayeeEntityRef_FullName = (string?)payeeEntityRefElement?.Element("FullName"),
            },
            LinkedTxnDetails = ret.Descendants("LinkedTxn").Select(txn => new LinkedTxnDetail()
            {
                IDKEY = txnId,
                TxnID = (string)txn.Element("TxnID"),
                TxnType = (string)txn.Element("TxnType"),
                TxnDate = (DateTime?)txn.Element("TxnDate"),
                RefNumber = (string)txn.Element("RefNumber"),
                LinkType = (string)txn.Element("LinkType"),
                Amount = (decimal?)txn.Element("Amount"),
            }).ToList()
        };
    }
}
