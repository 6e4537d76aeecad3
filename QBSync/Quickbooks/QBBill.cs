/*
 * Sends vendor bills to QuickBooks as qbXML requests and records each outcome in a transaction
 * log. AddBill and UpdateBill each build a BillAdd or BillMod message from a list of bill rows.
 * The first row supplies the header, the first credit row names the payable account, and each
 * debit row becomes an expense line. The XML is passed to QBConnection.ProcessRequest and the
 * reply is parsed. When QuickBooks answers 3140 for a missing vendor, account or class, the method
 * creates it through Vendors, Accounts or General, then calls itself again with the same rows.
 * UpdateBill first fetches the bill's current EditSequence through GetBillEditSequence, because a
 * modify request has to carry it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using QBSync.WebService;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
namespace QBSync.QuickBooks
{
    /// <summary>
    /// Has no fields, so all state passes through the method arguments: the bill rows, the
    /// BackgroundWorker used for progress text, and the MdlTransactionLog whose status fields each
    /// method fills in.
    /// </summary>
    public class QBBill
    {
        /// <summary>
        /// Returns true only when QuickBooks reports status 0 for the new bill, or when a retry
        /// after creating a missing reference returns true. Every other outcome returns false, and
        /// the log and bgWorker carry the reason wherever the code sets one. The rows are treated
        /// as one transaction: row 0 gives the vendor, reference, date, memo and ids, and every row
        /// is also scanned for credit and debit amounts. An empty list throws on pBills[0] and ends
        /// in the catch block.
        /// </summary>
        public  bool AddBill(List<QBSync.WebService.Bill> pBills, BackgroundWorker bgWorker,MdlTransactionLog log)
        {
            // Stays false on every early exit; only the success branch or a successful retry sets
            // it to true.
            bool flgRet = false;
            try
            {
                XmlDocument inputXMLDoc = new XmlDocument();
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                // The qbxml processing instruction carries Common.QuickBookVersion so QuickBooks
                // knows which qbXML version to parse. It is appended before the QBXML root so that
                // it comes first in the output.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // stopOnError tells QuickBooks to stop at the first failing request in this
                // message set; here the set holds a single BillAddRq.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement BillAddRq = inputXMLDoc.CreateElement("BillAddRq");
                qbXMLMsgsRq.AppendChild(BillAddRq);
                XmlElement BillAdd = inputXMLDoc.CreateElement("BillAdd");
                BillAddRq.AppendChild(BillAdd);

                // The vendor name comes from display_as of the first row. It is trimmed and then
                // passed through Common.Truncate with a limit of 41. A null display_as throws on
                // Trim and is handled by the catch block.
                string vendorName = pBills[0].display_as;
                vendorName = Common.Truncate(vendorName.Trim(), 41);
                // A blank name is rejected before any request is sent. The bill is marked Failed
                // and nothing reaches QuickBooks.
                if (string.IsNullOrEmpty(vendorName))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Vendor Name is empty";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name is empty"; ;
                    bgWorker.ReportProgress(0, "Vendor Name is empty");
                    return flgRet;
                }
                XmlElement VendorRef = inputXMLDoc.CreateElement("VendorRef");
                BillAdd.AppendChild(VendorRef);
                VendorRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", vendorName));
                // reference_number is turned into text and passed through Common.Truncate with a
                // limit of 11. It is appended only after TxnDate, because the appends follow the
                // element order qbXML defines for BillAdd: VendorRef, APAccountRef, TxnDate,
                // RefNumber, Memo, then expense lines.
                string refNumber = Common.Truncate(pBills[0].reference_number.ToString(), 11);
                // The first row with a positive credit supplies the accounts-payable account. For
                // rows with cr of 0, 250 and 100, the row holding 250 is used and later credit
                // rows are not read. With no credit row at all, the bill is refused as unbalanced.
                var credit = pBills.FirstOrDefault(a => a.cr > 0.0);
                if (credit != null)
                {
                    XmlElement APAccountRef = inputXMLDoc.CreateElement("APAccountRef");
                    BillAdd.AppendChild(APAccountRef);
                    APAccountRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", credit.account_mapping));
                }
                else
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines, unbalanced transaction";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "There are no credit lines, unbalanced transaction"; ;
                    bgWorker.ReportProgress(0, "There are no credit lines, unbalanced transaction");
                    return flgRet;
                }
                // A null transaction_date falls back to the current time as text, which
                // Convert.ToDateTime parses with the current culture. The date is sent as
                // zero-padded year-month-day, so day 7 of month 3 ends in -03-07.
                DateTime date = Convert.ToDateTime(pBills[0].transaction_date == null ? DateTime.Now.ToString() : pBills[0].transaction_date);
                BillAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", date.ToString("yyyy-MM-dd")));
                BillAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "RefNumber", refNumber));
                // Only this header memo goes through Common.Truncate, with a limit of 25; line
                // memos below are sent as they are.
                if (!string.IsNullOrEmpty(pBills[0].memo_of_detail))
                    BillAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", Common.Truncate(pBills[0].memo_of_detail, 25)));

                //for lines
                foreach (var item in pBills)
                {
                    // Only debit rows become expense lines, and of those only rows with an account
                    // mapping. A debit row without a mapping is left out of the request without a
                    // log entry. Credit rows never produce lines.
                    if (item.dr > 0.0)
                    {
                        if (!string.IsNullOrEmpty(item.account_mapping))
                        {
                            XmlElement ExpenseLineAdd = inputXMLDoc.CreateElement("ExpenseLineAdd");
                            BillAdd.AppendChild(ExpenseLineAdd);
                            XmlElement xmlAccountRef = inputXMLDoc.CreateElement("AccountRef");
                            ExpenseLineAdd.AppendChild(xmlAccountRef);
                            xmlAccountRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", item.account_mapping));
                            // The format gives two decimals with no group separators, for example
                            // 1234.5 becomes "1234.50", with a point whatever the current culture.
                            ExpenseLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Amount", item.dr.ToString("###0.00", CultureInfo.InvariantCulture)));
                            if (!string.IsNullOrEmpty(item.memo_of_detail))
                                ExpenseLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", item.memo_of_detail));

                            // ClassRef is added only when the row has a class name, so rows
                            // without one carry no class reference.
                            var className = item.class_name;
                            if (!string.IsNullOrEmpty(className))
                            {
                                XmlElement ClassRef = inputXMLDoc.CreateElement("ClassRef");
                                ExpenseLineAdd.AppendChild(ClassRef);

                                ClassRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", className));
                            }

                        }

                    }
                }
                // The finished document is serialized and sent through
                // QBConnection.ProcessRequest, and the reply text is parsed as XML. A reply that
                // is not well-formed throws and ends in the catch block.
                string strInput = inputXMLDoc.OuterXml;
                string output = QBSync.QuickBooks.QBConnection.ProcessRequest(strInput);
                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(output);
                XmlNodeList BillAddRsNodeList = outputXMLDoc.GetElementsByTagName("BillAddRs");
                // Exactly one BillAddRs is expected. A reply with none or with several leaves the
                // log unchanged and the method returns false at the end.
                if (BillAddRsNodeList.Count == 1)
                {
                    XmlNode responseNode = BillAddRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = responseNode.Attributes;
                    // The three status attributes are read without null checks, so a response
                    // lacking any of them throws and is caught below.
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // The log is marked Failed here for every non-negative code, and only the
                    // status-0 branch overwrites it with Success. A negative code skips this whole
                    // block, so the method returns false at the end without touching the log.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;
                        // Code 3140 is the reply for a request that names a record QuickBooks does
                        // not have, and the message text decides which kind. Each branch creates
                        // the missing record and calls AddBill again with the same rows, which
                        // rebuilds and resends the whole request. Each round trip fixes one
                        // reference, so a bill with both a new vendor and a new account takes
                        // three sends.
                        if (statusCode == "3140")
                        {
                            if (statusMessage.Contains("There is an invalid reference to QuickBooks Vendor"))
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Vendor... " + vendorName;
                                // The vendor is created from the first row. The bill is resent
                                // only if QBAddVendor returns true, and the retry's result becomes
                                // this call's result.
                                if (new Vendors().QBAddVendor(pBills[0], string.Empty, bgWorker, log))
                                { flgRet = AddBill(pBills, bgWorker, log); }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks AP Account"))
                            {
                                // Splitting on double quotes with empty pieces removed puts the
                                // quoted name at index 1. For a message of the form text
                                // "Expenses:Rent" text, s holds the leading text, Expenses:Rent
                                // and the trailing text. A message with no quoted name gives fewer
                                // than two pieces, so nothing is created.
                                string[] delimiter = { "\"" };
                                var s = statusMessage.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                                if (s.Count() > 1)
                                {
                                    string AccountName = s[1];
                                    string AccountType = "";
                                    // The account type for the new account is derived from the row
                                    // whose account_mapping equals the quoted name, using
                                    // Common.GetAccountType on its subtype, type and head.
                                    var account = pBills.First(a => a.account_mapping == AccountName);
                                    if (account != null)
                                    {
                                        AccountType = Common.GetAccountType(account.account_subtype, account.account_type, account.account_head);
                                    }

                                    string AccountString = AccountName;
                                    // A colon-separated name is split into a leaf and a parent
                                    // path: A:B:C gives AccountString C and ParentAccount A:B. A
                                    // plain name such as Rent keeps AccountString Rent and an
                                    // empty parent.
                                    var split = AccountName.Split(':');
                                    if (split.Count() > 1)
                                        AccountString = split[split.Length - 1];
                                    string ParentAccount = "";
                                    // Rejoins every piece except the last with colons. The empty
                                    // check skips the separator before the first piece, so the
                                    // parent never starts with a colon.
                                    for (int i = 0; i < split.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentAccount))
                                            ParentAccount = split[i];
                                        else
                                            ParentAccount = ParentAccount + ":" + split[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding AP Account... " + AccountName;
                                    Accounts objAccounts = new Accounts();
                                    // AddAccount receives the leaf name, the parent path and the
                                    // derived type. The bill is resent only if it reports success.
                                    if (objAccounts.AddAccount(AccountString, ParentAccount, AccountType, bgWorker, log))
                                        flgRet = AddBill(pBills, bgWorker, log);
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                // Uses the same quote parsing and colon split as the AP account
                                // branch, but for an account named on an expense line.
                                string[] delimiter = { "\"" };
                                var s = statusMessage.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                                if (s.Count() > 1)
                                {
                                    string AccountName = s[1];

                                    string AccountType = "";
                                    var account = pBills.First(a => a.account_mapping == AccountName);
                                    if (account != null)
                                    {
                                        AccountType = Common.GetAccountType(account.account_subtype, account.account_type, account.account_head);
                                    }
                                    string AccountString = AccountName;
                                    var split = AccountName.Split(':');
                                    if (split.Count() > 1)
                                        AccountString = split[split.Length - 1];
                                    string ParentAccount = "";
                                    for (int i = 0; i < split.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentAccount))
                                            ParentAccount = split[i];
                                        else
                                            ParentAccount = ParentAccount + ":" + split[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Account... " + AccountName;
                                    Accounts objAccounts = new Accounts();
                                    if (objAccounts.AddAccount(AccountString, ParentAccount, AccountType, bgWorker, log))
                                        flgRet = AddBill(pBills, bgWorker, log);
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class"))
                            {
                                string[] delimiter = { "\"" };
                                var s = statusMessage.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                                if (s.Count() > 1)
                                {
                                    // The class path is split like an account name, but AddClass
                                    // below receives the full quoted name together with the parent
                                    // path.
                                    string ClassName = s[1];

                                    General objGeneral = new General();
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Class... " + ClassName;
                                    string ClassString = ClassName;
                                    var split = ClassName.Split(':');
                                    if (split.Count() > 1)
                                        ClassString = split[split.Length - 1];
                                    string ParentClass = "";
                                    for (int i = 0; i < split.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentClass))
                                            ParentClass = split[i];
                                        else
                                            ParentClass = ParentClass + ":" + split[i];
                                    }
                                    // When class creation fails, the failure goes to the log and
                                    // bgWorker and flgRet stays false. Otherwise the bill is sent
                                    // again.
                                    if (objGeneral.AddClass(ClassName, ParentClass))
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Class added Successfully";
                                        flgRet = AddBill(pBills, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + ClassName);
                                    }

                                }
                            }
                            // Reached after every 3140 reply, including messages that no branch
                            // recognises. The result is therefore false unless a retry succeeded.
                            return flgRet;
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // Only the first BillRet is used, since the method returns inside the
                            // loop. A status-0 reply without any BillRet leaves the log at Failed
                            // and returns false.
                            XmlNodeList BillRet = responseNode.SelectNodes("//BillRet");
                            for (int i = 0; i < BillRet.Count; i++)
                            {
                                XmlNode txn = BillRet.Item(i);
                                string txnId = txn.SelectSingleNode("./TxnID").InnerText;
                                BradavoCustom objh = new BradavoCustom();
                                // Stores the new TxnID and the status message against the source
                                // transaction identified by transaction_master_id, keyed by
                                // Common.Settings.MasjidKey.
                                objh.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pBills[0].transaction_master_id, txnId, statusMessage);
                                if (txn.SelectSingleNode("./VendorRef") != null)
                                {
                                    string vendorListId = txn.SelectSingleNode("./VendorRef/ListID").InnerText;
                                    // The vendor ListID is stored only when the first row has none
                                    // yet. It is set on the in-memory row as well as through
                                    // UpdateVendorQBListID, so later calls with the same row
                                    // object skip this step.
                                    if (string.IsNullOrEmpty(pBills[0].qb_vendor_id))
                                    {
                                        pBills[0].qb_vendor_id = vendorListId;
                                        objh.UpdateVendorQBListID(Common.Settings.MasjidKey, pBills[0].vendor_id, vendorListId);
                                    }
                                }
                                if (txn.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = txn.SelectSingleNode("./RefNumber").InnerText;
                                }
                                // A bill whose source status is VOIDED is still created first,
                                // then voided with QBTransaction.VoidTxn using the new TxnID.
                                // After that the log is marked Success, the same as after a plain
                                // add.
                                if (pBills[0].fin_status == "VOIDED")
                                {
                                    QBTransaction.VoidTxn("Bill", txnId, pBills[0].transaction_master_id, bgWorker, log);
                                    log.StatusDesc = "Bill Added and Voided";
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Bill added and Voided Successfully";
                                    bgWorker.ReportProgress(0, "Bill added and Voided Successfully");
                                }
                                else
                                {
                                    log.StatusDesc = "Bill Added";
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Bill added Successfully";
                                    bgWorker.ReportProgress(0, "Bill added Successfully");
                                }
                                // IsEdit false marks this as an add; the update path sets it true.
                                log.QBId = txnId;
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                flgRet = true;
                                return flgRet;
                            }
                        }
                        else
                        {
                            // Any positive code other than 3140 lands here. QuickBooks' message is
                            // appended to the detail and reported, and the log keeps the Failed
                            // status set above.
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Any exception in building, sending or parsing ends here. The message goes to
                // bgWorker and Common.ApplicationLog, and the log gets UnkownFailed. flgRet keeps
                // the value it had, which is false unless a retry already set it.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail = log.SyncDetail + Environment.NewLine + ex.Message;
            }
            return flgRet;
        }

        /// <summary>
        /// Sends a BillMod for the bill QuickBooks holds under pBill[0].qb_txn_id. It follows
        /// AddBill's header, line and 3140 retry handling. Rows without qb_txn_id return false
        /// before any log change. Each call, including each retry, fetches the current
        /// EditSequence, because QuickBooks rejects a modify that carries a stale one.
        /// </summary>
        public  bool UpdateBill(List<QBSync.WebService.Bill> pBill, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool flgRet = false;
            try
            {
                if (string.IsNullOrEmpty(pBill[0].qb_txn_id))
                    return false;
                // GetBillEditSequence returns an empty string when the query reports a negative
                // status or finds no bill, and that case is logged as not found. Its exceptions
                // reach the catch block below.
                string editSequence = GetBillEditSequence(pBill[0].qb_txn_id);
                if (string.IsNullOrEmpty(editSequence))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Record not found in QuickBooks";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Record '" + pBill[0].qb_txn_id + "' not found in QuickBooks";
                    bgWorker.ReportProgress(0, "Record not found in QuickBooks");
                    return flgRet;
                }

                XmlDocument inputXMLDoc = new XmlDocument();
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement BillModRq = inputXMLDoc.CreateElement("BillModRq");
                qbXMLMsgsRq.AppendChild(BillModRq);
                XmlElement BillMod = inputXMLDoc.CreateElement("BillMod");
                BillModRq.AppendChild(BillMod);
                // TxnID and EditSequence open the BillMod element: TxnID names the bill being
                // changed and EditSequence names the version being changed.
                BillMod.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnID", pBill[0].qb_txn_id));
                BillMod.AppendChild(MakeSimpleElem(inputXMLDoc, "EditSequence", editSequence));

                string vendorName = pBill[0].display_as;
                vendorName = Common.Truncate(vendorName.Trim(), 41);
                // Unlike AddBill, a blank vendor name is not an error here; VendorRef is simply
                // left out of the modify request.
                if (!string.IsNullOrEmpty(vendorName))
                {
                    XmlElement VendorRef = inputXMLDoc.CreateElement("VendorRef");
                    BillMod.AppendChild(VendorRef);
                    VendorRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", vendorName));
                }

                string refNumber = Common.Truncate(pBill[0].reference_number.ToString(), 11);
                // Same rule as in AddBill: the first positive-credit row gives the AP account, and
                // without any credit row the update stops as unbalanced.
                var credit = pBill.FirstOrDefault(a => a.cr > 0.0);
                if (credit != null)
                {
                    XmlElement APAccountRef = inputXMLDoc.CreateElement("APAccountRef");
                    BillMod.AppendChild(APAccountRef);
                    APAccountRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", credit.account_mapping));
                }
                else
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines, unbalanced transaction";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "There are no credit lines, unbalanced transaction"; ;
                    bgWorker.ReportProgress(0, "There are no credit lines, unbalanced transaction");
                    return flgRet;
                }
                // The date, reference and memo are derived exactly as in AddBill, including the
                // current-time fallback and the limits of 11 and 25.
                DateTime date = Convert.ToDateTime(pBill[0].transaction_date == null ? DateTime.Now.ToString() : pBill[0].transaction_date);
                BillMod.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", date.ToString("yyyy-MM-dd")));
                BillMod.AppendChild(MakeSimpleElem(inputXMLDoc, "RefNumber", refNumber));
                if (!string.IsNullOrEmpty(pBill[0].memo_of_detail))
                    BillMod.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", Common.Truncate(pBill[0].memo_of_detail, 25)));

                //for Lines
                foreach (var item in pBill)
                {
                    if (item.dr > 0.0)
                    {
                        if (!string.IsNullOrEmpty(item.account_mapping))
                        {
                            XmlElement ExpenseLineMod = inputXMLDoc.CreateElement("ExpenseLineMod");
                            BillMod.AppendChild(ExpenseLineMod);
                            // A TxnLineID of -1 marks each expense line as a new line, rather than
                            // a change to a line QuickBooks already holds.
                            ExpenseLineMod.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnLineID", "-1"));
                            XmlElement xmlAccountRef = inputXMLDoc.CreateElement("AccountRef");
                            ExpenseLineMod.AppendChild(xmlAccountRef);
                            xmlAccountRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", item.account_mapping));
                            // Uses the same invariant-culture two-decimal format as the add path,
                            // so 1234.5 is sent as 1234.50.
                            ExpenseLineMod.AppendChild(MakeSimpleElem(inputXMLDoc, "Amount", item.dr.ToString("###0.00", CultureInfo.InvariantCulture)));
                            if (!string.IsNullOrEmpty(item.memo_of_detail))
                                ExpenseLineMod.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", item.memo_of_detail));

                            string className = item.class_name;
                            XmlElement ClassRef = inputXMLDoc.CreateElement("ClassRef");
                            ExpenseLineMod.AppendChild(ClassRef);

                            ClassRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", className));
                        }
                    }
                }
                string strInput = inputXMLDoc.OuterXml;
                string output = QBSync.QuickBooks.QBConnection.ProcessRequest(strInput);
                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(output);
                XmlNodeList BillModRsNodeList = outputXMLDoc.GetElementsByTagName("BillModRs");
                // Response handling matches AddBill, reading BillModRs instead of BillAddRs.
                if (BillModRsNodeList.Count == 1)
                {
                    XmlNode responseNode = BillModRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = responseNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;

                        // Each branch creates the missing vendor, account or class and then calls
                        // UpdateBill again. The retry fetches a new EditSequence and rebuilds the
                        // whole modify request.
                        if (statusCode == "3140")
                        {

                            if (statusMessage.Contains("There is an invalid reference to QuickBooks Vendor"))
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Vendor... " + vendorName;
                                if (new Vendors().QBAddVendor(pBill[0], string.Empty, bgWorker, log))
                                { flgRet = UpdateBill(pBill, bgWorker, log); }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks AP Account"))
                            {
                                string[] delimiter = { "\"" };
                                var s = statusMessage.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                                if (s.Count() > 1)
                                {
                                    // Parsed as in AddBill: the quoted name at index 1, the leaf
                                    // after the last colon, and the parent path before it.
                                    string AccountName = s[1];
                                    string AccountType = "";
                                    var account = pBill.First(a => a.account_mapping == AccountName);
                                    if (account != null)
                                    {
                                        AccountType = Common.GetAccountType(account.account_subtype, account.account_type, account.account_head);
                                    }
                                    string AccountString = AccountName;
                                    var split = AccountName.Split(':');
                                    if (split.Count() > 1)
                                        AccountString = split[split.Length - 1];
                                    string ParentAccount = "";
                                    for (int i = 0; i < split.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentAccount))
                                            ParentAccount = split[i];
                                        else
                                            ParentAccount = ParentAccount + ":" + split[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding AP Account... " + AccountName;
                                    Accounts objAccounts = new Accounts();
                                    if (objAccounts.AddAccount(AccountString, ParentAccount, AccountType, bgWorker, log))
                                        flgRet = UpdateBill(pBill, bgWorker, log);
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                string[] delimiter = { "\"" };
                                var s = statusMessage.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                                if (s.Count() > 1)
                                {
                                    // The same parsing as the AP account branch, applied to an
                                    // account named on an expense line.
                                    string AccountName = s[1];
                                    string AccountType = "";
                                    var account = pBill.First(a => a.account_mapping == AccountName);
                                    if (account != null)
                                    {
                                        AccountType = Common.GetAccountType(account.account_subtype, account.account_type, account.account_head);
                                    }
                                    string AccountString = AccountName;
                                    var split = AccountName.Split(':');
                                    if (split.Count() > 1)
                                        AccountString = split[split.Length - 1];
                                    string ParentAccount = "";
                                    for (int i = 0; i < split.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentAccount))
                                            ParentAccount = split[i];
                                        else
                                            ParentAccount = ParentAccount + ":" + split[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Account... " + AccountName;
                                    Accounts objAccounts = new Accounts();
                                    if (objAccounts.AddAccount(AccountString, ParentAccount, AccountType, bgWorker, log))
                                        flgRet = UpdateBill(pBill, bgWorker, log);
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class"))
                            {
                                string[] delimiter = { "\"" };
                                var s = statusMessage.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                                if (s.Count() > 1)
                                {
                                    string ClassName = s[1];

                                    General objGeneral = new General();
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Class... " + ClassName;
                                    string ClassString = ClassName;
                                    var split = ClassName.Split(':');
                                    if (split.Count() > 1)
                                        ClassString = split[split.Length - 1];
                                    string ParentClass = "";
                                    for (int i = 0; i < split.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentClass))
                                            ParentClass = split[i];
                                        else
                                            ParentClass = ParentClass + ":" + split[i];
                                    }
                                    // As in AddBill, AddClass receives the full quoted name plus
                                    // the parent path, and the update is resent only on success.
                                    if (objGeneral.AddClass(ClassName, ParentClass))
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Class added Successfully";
                                        flgRet = UpdateBill(pBill, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + ClassName);
                                    }

                                }
                            }
                            return flgRet;
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The success branch matches AddBill except that there is no void step
                            // and IsEdit is set true.
                            XmlNodeList BillRet = responseNode.SelectNodes("//BillRet");
                            for (int i = 0; i < BillRet.Count; i++)
                            {
                                XmlNode txn = BillRet.Item(i);
                                string txnId = txn.SelectSingleNode("./TxnID").InnerText;
                                BradavoCustom objh = new BradavoCustom();
                                // The TxnID from the response is written back with the status
                                // message, the same as after an add.
                                objh.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pBill[0].transaction_master_id, txnId, statusMessage);
                                if (txn.SelectSingleNode("./VendorRef") != null)
                                {
                                    string vendorListId = txn.SelectSingleNode("./VendorRef/ListID").InnerText;
                                    if (string.IsNullOrEmpty(pBill[0].qb_vendor_id))
                                    {
                                        pBill[0].qb_vendor_id = vendorListId;
                                        objh.UpdateVendorQBListID(Common.Settings.MasjidKey, pBill[0].vendor_id, vendorListId);
                                    }
                                }
                                if (txn.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = txn.SelectSingleNode("./RefNumber").InnerText;
                                }
                                log.StatusDesc = "Bill Updated";
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Bill updated Successfully";
                                bgWorker.ReportProgress(0, "Bill updated Successfully");
                                log.QBId = txnId;
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                flgRet = true;
                                return flgRet;
                            }
                        }
                        else
                        {
                            // Any positive code other than 3140 is logged as a failure with
                            // QuickBooks' message.
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Exceptions are handled the same way as in AddBill: reported, written to the
                // application log, and marked UnkownFailed.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail = log.SyncDetail + Environment.NewLine + ex.Message;
            }
            return flgRet;
        }

        /// <summary>
        /// Queries QuickBooks for one bill by TxnID and returns its EditSequence. It returns an
        /// empty string when the status is negative, when the reply lacks a single BillQueryRs, or
        /// when no BillRet comes back. Exceptions are rethrown to the caller.
        /// </summary>
        private  string GetBillEditSequence(string TxnID)
        {
            string EditSequence = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                // This declaration carries Common.XMLEncoding, whereas the add and modify requests
                // leave the encoding out.
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = doc.CreateElement("QBXML");
                doc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = doc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement BillQueryRq = doc.CreateElement("BillQueryRq");
                qbXMLMsgsRq.AppendChild(BillQueryRq);
                BillQueryRq.AppendChild(MakeSimpleElem(doc, "TxnID", TxnID));
                // The two IncludeRetElement entries limit the returned BillRet to TxnID and
                // EditSequence, which is all this method reads.
                BillQueryRq.AppendChild(MakeSimpleElem(doc, "IncludeRetElement", "TxnID"));
                BillQueryRq.AppendChild(MakeSimpleElem(doc, "IncludeRetElement", "EditSequence"));
                string input = doc.OuterXml;
                string output = QBConnection.ProcessRequest(input);
                XmlDocument respDoc = new XmlDocument();
                respDoc.LoadXml(output);
                XmlNodeList BillRsNodeList = respDoc.GetElementsByTagName("BillQueryRs");
                if (BillRsNodeList.Count == 1)
                {
                    XmlNode responseNode = BillRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = responseNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // Every query status, successful or not, is written to the application log
                    // with the response name and code.
                    Common.ApplicationLog(responseNode.Name + " - " + statusCode, statusMessage, statusSeverity);
                    // A negative code leaves EditSequence empty, which UpdateBill reports as a
                    // record not found in QuickBooks.
                    if (Convert.ToInt32(statusCode) < 0)
                    {

                    }
                    else
                    {
                        XmlNodeList BillRet = responseNode.SelectNodes("//BillRet");
                        for (int i = 0; i < BillRet.Count; i++)
                        {
                            XmlNode txn = BillRet.Item(i);
                            // Only the first BillRet is read. A BillRet without an EditSequence
                            // element throws here and the exception goes to the caller.
                            EditSequence = txn.SelectSingleNode("./EditSequence").InnerText;
                            return EditSequence;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return EditSequence;
        }

        /// <summary>
        /// Creates an element holding tagVal as text. Because the value is set through InnerText,
        /// characters such as &amp; or &lt; are escaped when the document is serialized.
        /// </summary>
        private XmlElement MakeSimpleElem(XmlDocument doc, string tagName, string tagVal)
        {
            XmlElement node = doc.CreateElement(tagName);
            node.InnerText = tagVal;
            return node;
        }
    }
}
