/*
 * Maps one credit card charge Ret element onto a flat CreditCardCharge. Header fields are read
 * directly, and the account and payee references are flattened into ListID and FullName pairs. The
 * field list names every top-level element that Parse reads.
 */
using QBSync.Models;
using QuickbooksLib;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QBSync.Operations;

public class CreditCardChargeParser : QuickbooksParser<CreditCardCharge>
{
    protected override IEnumerable<string> IncludeRetFields => [
        "TxnID",
        "EditSequence",
        "TimeCreated",
        "TimeModified",
        "TxnDate",
        "TxnNumber",
        "RefNumber",
        "Amount",
        "Memo",

        "AccountRef",
        "PayeeEntityRef"
    ];

    public override CreditCardCharge Parse(XElement ret)
    {
        var txnId = (string)ret.Element("TxnID");

        // Either reference may be absent. The null-conditional reads then leave both its ListID
        // and its FullName null.
        var accountRefElement = ret.Element("AccountRef");
        var payeeEntityRefElement = ret.Element("PayeeEntityRef");

        // A missing element casts to null. A present date, number or amount whose text does not
        // parse throws a FormatException.
        return new CreditCardCharge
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
        };
    }
}
