/*
 * Converts one QuickBooks journal entry return element into a JournalEntryModel with the header
 * plus separate debit and credit line lists. Both lists are built the same way: each line's
 * AccountRef, EntityRef and ClassRef are picked out first, then flattened into a detail row keyed
 * to the entry's TxnID through IDKEY. A missing reference element leaves its ListID and FullName
 * null rather than throwing.
 */
using QBSync.Models;

using QuickbooksLib;

using System.Xml.Linq;

using static QBSync.Operations.JournalEntrySyncOperation;

namespace QBSync.Operations;

/// <summary>
/// Parse uses only its argument and locals, so repeated calls on one instance do not affect each
/// other.
/// </summary>
public class JournalEntryParser : QuickbooksParser<JournalEntryModel>
{
    /// <summary>
    /// Parse builds both line lists from JournalDebitLine and JournalCreditLine, so both are listed
    /// with the header fields.
    /// </summary>
    protected override IEnumerable<string> IncludeRetFields => [
            "TxnID",
            "EditSequence",
            "TimeCreated",
            "TimeModified",
            "TxnNumber",
            "TxnDate",
            "RefNumber",
            "IsAdjustment",
            "JournalDebitLine",
            "JournalCreditLine"];

    /// <summary>
    /// Debit and credit lines are gathered with Descendants, so matching elements at any depth
    /// count, and an entry with none yields empty lists rather than null.
    /// </summary>
    public override JournalEntryModel Parse(XElement ret)
    {
        // Read once and copied into IDKEY on every debit and credit row so that each row can be
        // joined back to this entry.
        var txnId = (string)ret.Element("TxnID");

        // Header conversions return null for absent elements. IsAdjustment accepts XML boolean
        // text such as true, false, 1 or 0, and other text throws FormatException. Amount values
        // are read as XML numbers, whatever the current culture.
        return new JournalEntryModel
        {
            JournalEntry = new()
            {
                TxnID = txnId,
                EditSequence = (string)ret.Element("EditSequence"),
                TimeCreated = (DateTime?)ret.Element("TimeCreated"),
                TimeModified = (DateTime?)ret.Element("TimeModified"),
                TxnNumber = (int?)ret.Element("TxnNumber"),
                TxnDate = (DateTime?)ret.Element("TxnDate"),
                RefNumber = (string)ret.Element("RefNumber"),
                IsAdjustment = (bool?)ret.Element("IsAdjustment")
            },
            DebitLines = ret.Descendants("JournalDebitLine")
                .Select(line => new
                {
                    line,
                    accountRef = line.Element("AccountRef"),
                })
                .Select(a => new
                {
                    a.line,
                    a.accountRef,
                    entityRef = a.line.Element("EntityRef")
                })
                .Select(a => new
                {
                    a.line,
                    a.accountRef,
                    a.entityRef,
                    classRef = a.line.Element("ClassRef")
                })
                .Select(a => new JournalDebitLineDetail
                {
                    IDKEY = txnId,
                    TxnLineID = (string)a.line.Element("TxnLineID"),

                    AccountRef_ListID = (string)a.accountRef?.Element("ListID"),
                    AccountRef_FullName = (string)a.accountRef?.Element("FullName"),

                    Amount = (decimal?)a.line.Element("Amount"),
                    Memo = (string)a.line.Element("Memo"),
                    EntityRef_ListID = (string)a.entityRef?.Element("ListID"),
                    EntityRef_FullName = (string)a.entityRef?.Element("FullName"),

                    ClassRef_ListID = (string)a.classRef?.Element("ListID"),
                    ClassRef_FullName = (string)a.classRef?.Element("FullName"),
                    BillableStatus = (string)a.line.Element("BillableStatus"),
                })
                .ToList(),

            CreditLines = ret.Descendants("JournalCreditLine")
                .Select(line => new
                {
                    line,
                    accountRef = line.Element("AccountRef"),
                })
                .Select(a => new
                {
                    a.line,
                    a.accountRef,
                    entityRef = a.line.Element("EntityRef")
                })
                .Select(a => new
                {
                    a.line,
                    a.accountRef,
                    a.entityRef,
                    classRef = a.line.Element("ClassRef")
                })
                .Select(a => new JournalCreditLineDetail
                {
                    IDKEY = txnId,
                    TxnLineID = (string)a.line.Element("TxnLineID"),

                    AccountRef_ListID = (string)a.accountRef?.Element("ListID"),
                    AccountRef_FullName = (string)a.accountRef?.Element("FullName"),

                    Amount = (decimal?)a.line.Element("Amount"),
                    Memo = (string)a.line.Element("Memo"),
                    EntityRef_ListID = (string)a.entityRef?.Element("ListID"),
                    EntityRef_FullName = (string)a.entityRef?.Element("FullName"),

                    ClassRef_ListID = (string)a.classRef?.Element("ListID"),
                    ClassRef_FullName = (string)a.classRef?.Element("FullName"),
                    BillableStatus = (string)a.line.Element("BillableStatus"),
                })
                .ToList(),
        };
    }
}
