/*
 * Builds qbXML requests that add or modify a QuickBooks item receipt from a list of bill lines,
 * sends each through QBConnection.ProcessRequest, and reads the one expected response element. The
 * first bill supplies the header fields: vendor, reference, date, memo and the ids used on
 * write-back. The first line with a positive credit supplies the AP account, and each line with a
 * positive debit and an account mapping becomes an expense line. When QuickBooks answers 3140 for
 * an unknown vendor, AP account, account or class, the code creates that entity and calls itself
 * again with the same bills. Success writes the returned ids back and fills the shared transaction
 * log, and the update path first fetches the current EditSequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.Services.Protocols;
using System.Web.Services;
using System.Xml;
using QBSync.WebService;
using System.Linq;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Holds no fields. Each call builds its own XmlDocument, so the only state shared between
    /// calls is the caller's bill list and the MdlTransactionLog they pass in.
    /// </summary>
    public class ItemReceipts
    {
        /// <summary>
        /// Returns true only after QuickBooks reports success, or when a retry made after creating
        /// a missing reference succeeds. Returns false for an empty vendor name, for no credit
        /// line, for an unhandled error status, or for a response without exactly one
        /// ItemReceiptAddRs. Any exception is caught below and recorded as UnkownFailed. pBills
        /// must hold at least one bill, because pBills[0] is read for the header.
        /// </summary>
        public bool AddItemReceipt(List<WebService.Bill> pBills, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool functionReturnValue = false;

            try
            {
                XmlDocument inputXMLDoc = new XmlDocument();
                // The declaration is written with no encoding or standalone attribute. Only the
                // version goes into the qbxml processing instruction on the next line.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                // The qbxml processing instruction carries the SDK version from
                // Common.QuickBookVersion. QuickBooks checks the request against that version's
                // schema.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));

                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // stopOnError makes QuickBooks stop at the first failing request in the message
                // set. This set holds only the single ItemReceiptAddRq.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement ItemReceiptAddRq = inputXMLDoc.CreateElement("ItemReceiptAddRq");
                qbXMLMsgsRq.AppendChild(ItemReceiptAddRq);

                XmlElement ItemReceiptAdd = inputXMLDoc.CreateElement("ItemReceiptAdd");
                ItemReceiptAddRq.AppendChild(ItemReceiptAdd);


                // display_as is trimmed before truncation. A null display_as would throw here and
                // end in the catch block.
                string payee_name = pBills[0].display_as;
                payee_name = Common.Truncate(payee_name.Trim(), 41);

                // This check runs after trimming, so a name made only of whitespace is rejected
                // the same way as an empty one.
                if (String.IsNullOrEmpty(payee_name))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Vendor Name is empty";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name is empty";

                    bgWorker.ReportProgress(0, "Vendor Name is empty");
                    return false;

                }

                // the name can only be 41 characters
                payee_name = Common.Truncate(payee_name, 41).Trim();

                // The vendor is referenced by FullName only. If QuickBooks does not know the name,
                // it answers 3140, and the vendor branch below creates the vendor and retries.
                XmlElement vendorRef = inputXMLDoc.CreateElement("VendorRef");
                ItemReceiptAdd.AppendChild(vendorRef);
                vendorRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", payee_name));

                // Only the value from the Truncate call on the next line, capped at 11 characters,
                // reaches the RefNumber element.
                string refNumber = pBills[0].reference_number;
                refNumber = Common.Truncate(pBills[0].reference_number.ToString(), 11);

                // Only the first bill with cr > 0 matters. Its account_mapping becomes the AP
                // account, and any further credit lines are not written to the request.
                Bill pCredit = pBills.FirstOrDefault(a => a.cr > 0);

                if (pCredit != null)
                {
                    XmlElement apAccountRef = inputXMLDoc.CreateElement("APAccountRef");
                    ItemReceiptAdd.AppendChild(apAccountRef);
                    apAccountRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", pCredit.account_mapping));
                }
                else
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines, unbalanced transaction";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "There are no credit lines, unbalanced transaction";

                    bgWorker.ReportProgress(0, "There are no credit lines, unbalanced transaction");
                    return functionReturnValue;
                }
                // A null transaction_date falls back to the current time. Otherwise the string is
                // parsed by Convert.ToDateTime under the current culture, so its format must suit
                // that culture or the parse throws into the catch.
                DateTime date = Convert.ToDateTime(pBills[0].transaction_date == null ? DateTime.Now.ToString() : pBills[0].transaction_date);

                // qbXML checks element order. The header goes VendorRef, APAccountRef, TxnDate,
                // RefNumber, Memo, then the expense lines, and any new element has to keep its
                // place in that sequence.
                ItemReceiptAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", date.ToString("yyyy-MM-dd")));
                ItemReceiptAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "RefNumber", refNumber));



                // The header memo is cut to 25 characters. Line memos further down are written
                // without truncation.
                if (!String.IsNullOrEmpty(pBills[0].memo_of_detail))
                    ItemReceiptAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", Common.Truncate(pBills[0].memo_of_detail, 25)));

                // Every bill is scanned, including the credit line found above. Only lines with dr
                // > 0 and a non-empty account_mapping produce an ExpenseLineAdd, so a debit
                // without a mapping leaves no line in the request.
                foreach (Bill pDebit in pBills)
                {
                    if (pDebit.dr > 0)
                    {
                        if (!String.IsNullOrEmpty(pDebit.account_mapping))
                        {

                            // Each qualifying debit becomes its own ExpenseLineAdd, appended after
                            // the header elements in list order.
                            XmlElement expenseLineAdd = inputXMLDoc.CreateElement("ExpenseLineAdd");
                            ItemReceiptAdd.AppendChild(expenseLineAdd);

                            XmlElement accountLineRef = inputXMLDoc.CreateElement("AccountRef");
                            expenseLineAdd.AppendChild(accountLineRef);

                            accountLineRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", pDebit.account_mapping));
                            // The pattern "###0.00" always writes two decimals with no grouping.
                            // For example, 1234.5 becomes 1234.50 and 0.5 becomes 0.50, with a
                            // point whatever the current culture.
                            expenseLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Amount", pDebit.dr.ToString("###0.00", CultureInfo.InvariantCulture)));
                            // A line memo is added only when present. It must follow Amount, as
                            // qbXML requires.
                            if (!String.IsNullOrEmpty(pDebit.memo_of_detail)) expenseLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", pDebit.memo_of_detail));
                            string class_name = pDebit.class_name;

                            // ClassRef is written only for lines that carry a class name. An
                            // unknown class name triggers the class-creation branch on 3140.
                            if (!String.IsNullOrEmpty(class_name))
                            {
                                XmlElement classLineRef = inputXMLDoc.CreateElement("ClassRef");
                                expenseLineAdd.AppendChild(classLineRef);
                                classLineRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", class_name));
                            }


                        }
                    }
                }


                // OuterXml serializes the whole document, including the declaration and the qbxml
                // processing instruction, as the request string.
                string strRequestXML = inputXMLDoc.OuterXml;
                // ProcessRequest returns the response XML as a string. Any failure it raises is
                // handled by the catch block below.
                string rTxnInfo = QBConnection.ProcessRequest(strRequestXML);


                //Process the returned XML
                XmlDocument outputXMLDoc = new XmlDocument();
                // A response that is not well-formed XML throws here and is logged as
                // UnkownFailed.
                outputXMLDoc.LoadXml(rTxnInfo);
                // Exactly one ItemReceiptAddRs is expected. With none or several, nothing is
                // logged and the method returns false.
                XmlNodeList nodeList = outputXMLDoc.GetElementsByTagName("ItemReceiptAddRs");
                if (nodeList.Count == 1)
                {
                    XmlNode respNode = nodeList.Item(0);
                    XmlAttributeCollection outputAttrColl = respNode.Attributes;
                    // The status attributes are read with GetNamedItem(...).Value. If an attribute
                    // is missing, this dereferences null and ends in the catch.
                    string statusCode = outputAttrColl.GetNamedItem("statusCode").Value;
                    string statusSeverity = outputAttrColl.GetNamedItem("statusSeverity").Value;
                    string statusMsg = outputAttrColl.GetNamedItem("statusMessage").Value;
                    // Every non-negative status code lands in this branch, including 0, which
                    // goes on to the success branch below (== 0). StatusCode 500 is set first and
                    // stays unless a retry or the success branch replaces it. The final else runs
                    // for other positive codes; a negative code skips all handling.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {

                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMsg;

                        // The code is compared as a string. 3140 is QuickBooks' status for a
                        // reference to a list entry it cannot find, and the message text then
                        // picks which entity to create.
                        if (statusCode == "3140")
                        {
                            // When the vendor is missing, QBAddVendor gets the first bill and an
                            // empty second argument. A successful add reruns the whole method, and
                            // its result becomes this call's result. If the add fails, the Failed
                            // status set above stays in place.
                            if (statusMsg.Contains("There is an invalid reference to QuickBooks Vendor"))
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Vendor... " + payee_name;
                                Vendors vendors = new Vendors();
                                if (vendors.QBAddVendor(pBills[0], "", bgWorker, log))
                                {
                                    functionReturnValue = AddItemReceipt(pBills, bgWorker, log);
                                }
                            }
                            else if (statusMsg.Contains("There is an invalid reference to QuickBooks AP Account"))
                            {
                                // The message is split on double quotes, with empty pieces
                                // dropped, and pair[1] is taken as the quoted name. For example,
                                // text like: invalid reference to QuickBooks AP Account
                                // "Liabilities:Payables" splits into the lead text,
                                // Liabilities:Payables and the tail, so pair[1] is
                                // Liabilities:Payables.
                                string[] lines = new string[] { "\"" };
                                string[] pair = statusMsg.Split(lines, StringSplitOptions.RemoveEmptyEntries);
                                if (pair.Count() > 1)
                                {
                                    var AccountName = pair[1];
                                    var pAccountType = "";

                                    // The account type is taken from the bill whose
                                    // account_mapping equals the quoted name. If no bill matches,
                                    // First throws, and the catch records UnkownFailed.
                                    var pB = pBills.First(a=>a.account_mapping == AccountName);

                                    if (pB != null)
                                    {
                                        // Common.GetAccountType maps the bill's subtype, type and
                                        // head to the type passed to AddAccount.
                                        pAccountType = Common.GetAccountType(pB.account_subtype, pB.account_type, pB.account_head);
                                    }


                                    // A colon-separated path is split into a leaf name and its
                                    // parent path. Expenses:Office:Rent gives name Rent and parent
                                    // Expenses:Office. A plain Rent gives name Rent and an empty
                                    // parent.
                                    string name = AccountName;
                                    string[] subaccs = AccountName.Split(new char[] { ':' });
                                    if (subaccs.Count() > 1)
                                        name = subaccs[subaccs.Length - 1];
                                    string parent = "";
                                    // The loop joins every segment except the last, using colons.
                                    // With one segment it does not run, and parent stays empty.
                                    for (int i = 0; i < subaccs.Length - 1; i++)
                                    {
                                        if (String.IsNullOrEmpty(parent))
                                            parent = subaccs[i];
                                        else
                                            parent = parent + ":" + subaccs[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding AP Account... " + name;
                                    Accounts acc = new Accounts();
                                    // The receipt is resent only when AddAccount reports success.
                                    // Otherwise the method ends with the Failed status and message
                                    // already in the log.
                                    if (acc.AddAccount(name, parent, pAccountType, bgWorker, log))
                                        functionReturnValue = AddItemReceipt(pBills, bgWorker, log);
                                }
                            }
                            else if (statusMsg.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                // Same quote-splitting and path handling as the AP branch. This
                                // branch serves the expense-line AccountRef names instead of the
                                // AP account.
                                string[] lines = new string[] { "\"" };
                                string[] pair = statusMsg.Split(lines, StringSplitOptions.RemoveEmptyEntries);
                                if (pair.Count() > 1)
                                {
                                    var AccountName = pair[1];
                                    var pAccountType = "";

                                    var pB = pBills.First(a => a.account_mapping == AccountName);

                                    if (pB != null)
                                    {
                                        pAccountType = Common.GetAccountType(pB.account_subtype, pB.account_type, pB.account_head);
                                    }

                                    string name = AccountName;
                                    string[] subaccs = AccountName.Split(new char[] { ':' });
                                    if (subaccs.Count() > 1)
                                        name = subaccs[subaccs.Length - 1];
                                    string parent = "";
                                    for (int i = 0; i < subaccs.Length - 1; i++)
                                    {
                                        if (String.IsNullOrEmpty(parent))
                                            parent = subaccs[i];
                                        else
                                            parent = parent + ":" + subaccs[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Account... " + AccountName;
                                    Accounts acc = new Accounts();
                                    // On success the whole request is rebuilt from the same bills
                                    // and sent again. Each retry can fix one missing reference and
                                    // then hit the next one.
                                    if (acc.AddAccount(name, parent, pAccountType, bgWorker, log))
                                        functionReturnValue = AddItemReceipt(pBills, bgWorker, log);
                                }
                            }else if (statusMsg.Contains("There is an invalid reference to QuickBooks Class"))
                            {
                                // The class name is pulled from between the first pair of double
                                // quotes in the message, in the same way as the account names.
                                string[] lines = new string[] { "\"" };
                                string[] pair = statusMsg.Split(lines, StringSplitOptions.RemoveEmptyEntries);
                                if (pair.Count() > 1)
                                {

                                    var className = pair[1];

                                    General g = new General();
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Class... " + className;

                                    // name is worked out from the last colon segment, but the call
                                    // below passes the full className together with the parent
                                    // path.
                                    string name = className;
                                    string[] lColl = className.Split(new char[] { ':' });
                                    if (lColl.Count() > 1)
                                        name = lColl[lColl.Length - 1];

                                    string parent = "";

                                    for (int i = 0; i < lColl.Length - 1; i++)
                                    {
                                        if (String.IsNullOrEmpty(parent))
                                            parent = lColl[i];
                                        else
                                            parent = parent + ":" + lColl[i];
                                    }

                                    // AddClass receives the full colon path and its parent. For
                                    // A:B:C that is A:B:C and A:B, and for a plain C it is C and
                                    // an empty parent.
                                    if( g.AddClass(className, parent))
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Class added Successfully";
                                        functionReturnValue = AddItemReceipt(pBills, bgWorker, log);
                                    }
                                    else
                                    {
                                        // A failed class creation is reported to the progress UI
                                        // and the log. The method then returns false with the
                                        // Failed status set above.
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + className);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The XPath starts with //, so it searches from the document root
                            // rather than only under respNode. With a single response element the
                            // result is the same.
                            XmlNodeList nodeRetList = respNode.SelectNodes("//ItemReceiptRet");
                            for (int j = 0; j < nodeRetList.Count; j++)
                            {
                                XmlNode nodeRet = nodeRetList.Item(j);

                                // TxnID is the QuickBooks id of the new receipt. It is written
                                // back below and kept in log.QBId for later updates.
                                string strTxnID = nodeRet.SelectSingleNode("./TxnID").InnerText;


                                BradavoCustom custom = new BradavoCustom();
                                // The new TxnID and the status message are stored against the
                                // bill's transaction_master_id, through the custom helper under
                                // the configured settings key.
                                custom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pBills[0].transaction_master_id,
                                    strTxnID, statusMsg);

                                if (nodeRet.SelectSingleNode("./VendorRef") != null)
                                {
                                    string qb_vendor_id = nodeRet.SelectSingleNode("./VendorRef/ListID").InnerText;
                                    // The vendor ListID is saved only when the first bill has none
                                    // yet. This also changes pBills[0] itself, so the caller's
                                    // list sees the new id.
                                    if (String.IsNullOrEmpty(pBills[0].qb_vendor_id))
                                    {
                                        pBills[0].qb_vendor_id = qb_vendor_id;
                                        custom.UpdateVendorQBListID(Common.Settings.MasjidKey, pBills[0].vendor_id, qb_vendor_id);
                                    }
                                }

                                if (nodeRet.SelectSingleNode("./RefNumber") != null)
                                {
                                    // QBRefNumber takes the reference number as QuickBooks stored
                                    // it, which may differ from the truncated value sent.
                                    log.QBRefNumber = nodeRet.SelectSingleNode("./RefNumber").InnerText;
                                }


                                // A bill whose fin_status is VOIDED is first created and then
                                // voided through QBTransaction.VoidTxn using the new TxnID.
                                if (pBills[0].fin_status == "VOIDED")
                                {
                                    QBTransaction.VoidTxn("ItemReceipt", strTxnID, pBills[0].transaction_master_id, bgWorker, log);
                                    log.StatusDesc = "Item Receipt Added and Voided";
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Item Receipt added and Voided Successfully";
                                    bgWorker.ReportProgress(0, "Item Receipt added and Voided Successfully");
                                }
                                else
                                {
                                    log.StatusDesc = "Item Receipt Added";
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Item Receipt added Successfully";
                                    bgWorker.ReportProgress(0, "Item Receipt added Successfully");
                                }

                                log.QBId = strTxnID;
                                // IsEdit false marks this log entry as an add. The update path
                                // sets it to true.
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                functionReturnValue = true;
                                // The method returns inside the loop, so only the first
                                // ItemReceiptRet is used.
                                return functionReturnValue;
                            }
                        }
                        else
                        {
                            // Any other non-zero code reaches here. Its message is appended to the
                            // log and shown, and the Failed status set above is kept.
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMsg;
                            bgWorker.ReportProgress(0, statusMsg);
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {

                // Exceptions from building the request, the connection, parsing or the write-back
                // all end here. They are reported to the UI and the application log, and the
                // method returns false.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, e.Message);
                Common.ApplicationLog(e.Message, e.StackTrace, "System Error");

                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = e.Message;
                log.SyncDetail = log.SyncDetail + Environment.NewLine + e.Message;
            }

            return functionReturnValue;
        }





        /// <summary>
        /// Needs pBill[0].qb_txn_id from an earlier add. If it is empty, the method returns false
        /// at once without touching the log. Otherwise it builds an ItemReceiptModRq, handles the
        /// response the same way as AddItemReceipt and sets IsEdit true on success.
        /// </summary>
        public bool UpdateItemReceipt(List<WebService.Bill> pBill, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool functionReturnValue = false;
            try
            {

                if (String.IsNullOrEmpty(pBill[0].qb_txn_id))
                {
                    return functionReturnValue;
                }

                // QuickBooks rejects a mod whose EditSequence does not match the current one. The
                // value is therefore fetched fresh on every call, including every retry made after
                // creating a missing reference.
                string editSequence = GetItemReceiptEditSequence(pBill[0].qb_txn_id);

                // An empty sequence means the query returned no receipt for this TxnID, or
                // QuickBooks returned a negative status, so the receipt is treated as not found.
                if (String.IsNullOrEmpty(editSequence))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Record not found in QuickBooks";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Record '" + pBill[0].qb_txn_id + "' not found in QuickBooks";

                    bgWorker.ReportProgress(0, "Record not found in QuickBooks");
                    return functionReturnValue;
                }

                XmlDocument inputXMLDoc = new XmlDocument();
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));

                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement itemReceiptModRq = inputXMLDoc.CreateElement("ItemReceiptModRq");
                qbXMLMsgsRq.AppendChild(itemReceiptModRq);

                XmlElement itemReceiptMod = inputXMLDoc.CreateElement("ItemReceiptMod");
                itemReceiptModRq.AppendChild(itemReceiptMod);

                // TxnID and EditSequence must come first inside ItemReceiptMod, ahead of every
                // field being changed.
                itemReceiptMod.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnID", pBill[0].qb_txn_id));
                itemReceiptMod.AppendChild(MakeSimpleElem(inputXMLDoc, "EditSequence", editSequence));



                string payee_name = pBill[0].display_as;
                payee_name = Common.Truncate(payee_name.Trim(), 41);

                // The vendor is changed only when a name is present. With an empty name no
                // VendorRef is sent, and that case is not treated as an error here.
                if (!String.IsNullOrEmpty(payee_name))
                {
                    // the name can only be 41 characters
                    XmlElement vendorRef = inputXMLDoc.CreateElement("VendorRef");
                    itemReceiptMod.AppendChild(vendorRef);
                    vendorRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", payee_name));
                }

                string refNumber = pBill[0].reference_number;
                refNumber = Common.Truncate(pBill[0].reference_number.ToString(), 11);

                // As in the add path, only the first line with a positive credit gives the AP
                // account. A bill set without one is refused before anything is sent.
                Bill pCredit = pBill.FirstOrDefault(a => a.cr > 0);

                if (pCredit != null)
                {
                    XmlElement apAccountRef = inputXMLDoc.CreateElement("APAccountRef");
                    itemReceiptMod.AppendChild(apAccountRef);
                    apAccountRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", pCredit.account_mapping));
                }
                else
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines, unbalanced transaction";
                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "There are no credit lines, unbalanced transaction";

                    bgWorker.ReportProgress(0, "There are no credit lines, unbalanced transaction");
                    return functionReturnValue;
                }

                // Same date rule as in the add path: a null date becomes now, and anything else is
                // parsed under the current culture.
                DateTime date = Convert.ToDateTime(pBill[0].transaction_date == null ? DateTime.Now.ToString() : pBill[0].transaction_date);

                itemReceiptMod.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", date.ToString("yyyy-MM-dd")));

                itemReceiptMod.AppendChild(MakeSimpleElem(inputXMLDoc, "RefNumber", refNumber));

                if (!String.IsNullOrEmpty(pBill[0].memo_of_detail))
                    itemReceiptMod.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", Common.Truncate(pBill[0].memo_of_detail, 25)));

                foreach (Bill pDebit in pBill)
                {
                    if (pDebit.dr > 0)
                    {
                        if (!String.IsNullOrEmpty(pDebit.account_mapping))
                        {

                            XmlElement expenseLineMod = inputXMLDoc.CreateElement("ExpenseLineMod");
                            itemReceiptMod.AppendChild(expenseLineMod);
                            // A TxnLineID of -1 tells QuickBooks to add the line as new. When any
                            // ExpenseLineMod is present, expense lines not listed in the request
                            // are removed, so the lines sent here become the receipt's whole set
                            // of expense lines.
                            expenseLineMod.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnLineID", "-1"));


                            XmlElement accountLineRef = inputXMLDoc.CreateElement("AccountRef");
                            expenseLineMod.AppendChild(accountLineRef);

                            accountLineRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", pDebit.account_mapping));
                            // The amount uses the same invariant two-decimal pattern as the add
                            // path.
                            expenseLineMod.AppendChild(MakeSimpleElem(inputXMLDoc, "Amount", pDebit.dr.ToString("###0.00", CultureInfo.InvariantCulture)));
                            if (!String.IsNullOrEmpty(pDebit.memo_of_detail)) expenseLineMod.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", pDebit.memo_of_detail));
                            string class_name = pDebit.class_name;
                            // This path writes a ClassRef for every expense line, using class_name
                            // as it stands.
                            XmlElement classLineRef = inputXMLDoc.CreateElement("ClassRef");
                            expenseLineMod.AppendChild(classLineRef);
                            classLineRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", class_name));



                        }
                    }
                }


                string strRequestXML = inputXMLDoc.OuterXml;
                string rTxnInfo = QBConnection.ProcessRequest(strRequestXML);


                //Process the returned XML
                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(rTxnInfo);
                // The update response is read from the single ItemReceiptModRs element. With no
                // such element, or several, nothing is logged and the method returns false.
                XmlNodeList nodeList = outputXMLDoc.GetElementsByTagName("ItemReceiptModRs");
                if (nodeList.Count == 1)
                {
                    XmlNode respNode = nodeList.Item(0);
                    XmlAttributeCollection outputAttrColl = respNode.Attributes;
                    string statusCode = outputAttrColl.GetNamedItem("statusCode").Value;
                    string statusSeverity = outputAttrColl.GetNamedItem("statusSeverity").Value;
                    string statusMsg = outputAttrColl.GetNamedItem("statusMessage").Value;
                    // As in the add path, every non-negative code enters this branch, and a 0
                    // code goes on to the success branch below.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMsg;

                        // The same 3140 recovery as in the add path runs here. Each branch reruns
                        // UpdateItemReceipt, so a new EditSequence is fetched before the request
                        // is resent.
                        if (statusCode == "3140")
                        {
                            if (statusMsg.Contains("There is an invalid reference to QuickBooks Vendor"))
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Vendor... " + payee_name;
                                Vendors vendors = new Vendors();
                                if (vendors.QBAddVendor(pBill[0], "", bgWorker, log))
                                {
                                    functionReturnValue = UpdateItemReceipt(pBill, bgWorker, log);
                                }
                            }
                            else if (statusMsg.Contains("There is an invalid reference to QuickBooks AP Account"))
                            {
                                string[] lines = new string[] { "\"" };
                                string[] pair = statusMsg.Split(lines, StringSplitOptions.RemoveEmptyEntries);
                                if (pair.Count() > 1)
                                {
                                    var AccountName = pair[1];
                                    var pAccountType = "";

                                    // If no bill has an account_mapping equal to the quoted name,
                                    // First throws, and the catch records UnkownFailed.
                                    var pB = pBill.First(a => a.account_mapping == AccountName);

                                    if (pB != null)
                                    {
                                        pAccountType = Common.GetAccountType(pB.account_subtype, pB.account_type, pB.account_head);
                                    }

                                    string name = AccountName;
                                    string[] subaccs = AccountName.Split(new char[] { ':' });
                                    if (subaccs.Count() > 1)
                                        name = subaccs[subaccs.Length - 1];
                                    string parent = "";
                                    for (int i = 0; i < subaccs.Length - 1; i++)
                                    {
                                        if (String.IsNullOrEmpty(parent))
                                            parent = subaccs[i];
                                        else
                                            parent = parent + ":" + subaccs[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding AP Account... " + AccountName;
                                    Accounts acc = new Accounts();
                                    if (acc.AddAccount(name, parent, pAccountType, bgWorker, log))
                                        functionReturnValue = UpdateItemReceipt(pBill, bgWorker, log);
                                }
                            }
                            else if (statusMsg.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                string[] lines = new string[] { "\"" };
                                string[] pair = statusMsg.Split(lines, StringSplitOptions.RemoveEmptyEntries);
                                if (pair.Count() > 1)
                                {
                                    var AccountName = pair[1];
                                    var pAccountType = "";

                                    var pB = pBill.First(a => a.account_mapping == AccountName);

                                    if (pB != null)
                                    {
                                        pAccountType = Common.GetAccountType(pB.account_subtype, pB.account_type, pB.account_head);
                                    }

                                    string name = AccountName;
                                    string[] subaccs = AccountName.Split(new char[] { ':' });
                                    if (subaccs.Count() > 1)
                                        name = subaccs[subaccs.Length - 1];
                                    string parent = "";
                                    for (int i = 0; i < subaccs.Length - 1; i++)
                                    {
                                        if (String.IsNullOrEmpty(parent))
                                            parent = subaccs[i];
                                        else
                                            parent = parent + ":" + subaccs[i];
                                    }
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Account... " + name;
                                    Accounts acc = new Accounts();
                                    if (acc.AddAccount(name, parent, pAccountType, bgWorker, log))
                                        functionReturnValue = UpdateItemReceipt(pBill, bgWorker, log);
                                }
                            }
                            else if (statusMsg.Contains("There is an invalid reference to QuickBooks Class"))
                            {
                                string[] lines = new string[] { "\"" };
                                string[] pair = statusMsg.Split(lines, StringSplitOptions.RemoveEmptyEntries);
                                if (pair.Count() > 1)
                                {

                                    var className = pair[1];

                                    General g = new General();
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Adding Class... " + className;

                                    string name = className;
                                    string[] lColl = className.Split(new char[] { ':' });
                                    if (lColl.Count() > 1)
                                        name = lColl[lColl.Length - 1];

                                    string parent = "";

                                    for (int i = 0; i < lColl.Length - 1; i++)
                                    {
                                        if (String.IsNullOrEmpty(parent))
                                            parent = lColl[i];
                                        else
                                            parent = parent + ":" + lColl[i];
                                    }

                                    // As in the add path, the full class path and its parent are
                                    // passed to AddClass.
                                    if (g.AddClass(className, parent))
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Class added Successfully";
                                        functionReturnValue = UpdateItemReceipt(pBill, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + className);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            XmlNodeList nodeRetList = respNode.SelectNodes("//ItemReceiptRet");
                            for (int j = 0; j < nodeRetList.Count; j++)
                            {
                                XmlNode nodeRet = nodeRetList.Item(j);

                                string strTxnID = nodeRet.SelectSingleNode("./TxnID").InnerText;


                                BradavoCustom custom = new BradavoCustom();
                                // The TxnID returned by the mod is written back again against the
                                // same transaction_master_id, together with the status message.
                                custom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pBill[0].transaction_master_id, strTxnID, statusMsg);

                                if (nodeRet.SelectSingleNode("./VendorRef") != null)
                                {
                                    string qb_vendor_id = nodeRet.SelectSingleNode("./VendorRef/ListID").InnerText;
                                    // A vendor ListID already held on the bill is never
                                    // overwritten, even if the update changed the vendor.
                                    if (String.IsNullOrEmpty(pBill[0].qb_vendor_id))
                                    {
                                        pBill[0].qb_vendor_id = qb_vendor_id;
                                        custom.UpdateVendorQBListID(Common.Settings.MasjidKey, pBill[0].vendor_id, qb_vendor_id);
                                    }
                                }

                                if (nodeRet.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = nodeRet.SelectSingleNode("./RefNumber").InnerText;
                                }


                                log.StatusDesc = "Item Receipt Updated";
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Item Receipt updated Successfully";

                                bgWorker.ReportProgress(0, "Item Receipt updated Successfully");
                                log.QBId = strTxnID;
                                // IsEdit true marks the log entry as an update, not an add.
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                functionReturnValue = true;
                                return functionReturnValue;
                            }
                        }
                        else
                        {
                            // Any other non-zero mod status is logged and shown here, and the
                            // Failed status set above is kept.
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMsg;
                            bgWorker.ReportProgress(0, statusMsg);
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {

                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, e.Message);
                Common.ApplicationLog(e.Message, e.StackTrace, "System Error");

                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = e.Message;
                log.SyncDetail = log.SyncDetail + Environment.NewLine + e.Message;
            }

            return functionReturnValue;
        }


        /// <summary>
        /// Queries one item receipt by TxnID and returns its EditSequence. It returns an empty
        /// string when there is no single ItemReceiptQueryRs, when the status is negative, or when
        /// no ItemReceiptRet comes back. Exceptions are rethrown to the caller's catch.
        /// </summary>
        private string GetItemReceiptEditSequence(string TxnID)
        {
            string editSequence = "";

            try
            {

                XmlDocument inputXMLDoc = new XmlDocument();
                // Unlike the add and mod requests, this declaration carries the encoding from
                // Common.XMLEncoding.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));

                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement ItemReceiptQueryRq = inputXMLDoc.CreateElement("ItemReceiptQueryRq");
                qbXMLMsgsRq.AppendChild(ItemReceiptQueryRq);

                // Filtering by TxnID limits the result to at most the one receipt with that id.
                ItemReceiptQueryRq.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnID", TxnID));


                // IncludeRetElement trims the response to TxnID and EditSequence, so the full
                // receipt and its lines are not returned.
                ItemReceiptQueryRq.AppendChild(MakeSimpleElem(inputXMLDoc, "IncludeRetElement", "TxnID"));
                ItemReceiptQueryRq.AppendChild(MakeSimpleElem(inputXMLDoc, "IncludeRetElement", "EditSequence"));


                string strRequestXML = inputXMLDoc.OuterXml;

                string rTxnInfo = QBConnection.ProcessRequest(strRequestXML);


                //Process the returned XML
                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(rTxnInfo);
                XmlNodeList nodeList = outputXMLDoc.GetElementsByTagName("ItemReceiptQueryRs");
                if (nodeList.Count == 1)
                {
                    XmlNode respNode = nodeList.Item(0);
                    XmlAttributeCollection outputAttrColl = respNode.Attributes;
                    string statusCode = outputAttrColl.GetNamedItem("statusCode").Value;
                    string statusSeverity = outputAttrColl.GetNamedItem("statusSeverity").Value;
                    string statusMsg = outputAttrColl.GetNamedItem("statusMessage").Value;
                    // Every query status, including success, is written to the application log
                    // with the message and severity.
                    Common.ApplicationLog(respNode.Name + " - " + statusCode, statusMsg, statusSeverity);
                    // A positive code still reaches the node search. When QuickBooks returns no
                    // ItemReceiptRet, for example for an unknown TxnID, editSequence stays empty.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {

                        XmlNodeList nodeRetList = respNode.SelectNodes("//ItemReceiptRet");
                        for (int j = 0; j < nodeRetList.Count; j++)
                        {
                            XmlNode nodeRet = nodeRetList.Item(j);

                            // EditSequence is read from the first returned receipt, and the break
                            // right after ends the loop.
                            editSequence = nodeRet.SelectSingleNode("./EditSequence").InnerText;

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return editSequence;

        }

        /// <summary>
        /// Creates an element holding only text. Setting InnerText stores the value as a text node,
        /// so OuterXml escapes markup characters: a value of A&amp;B is serialized as A&amp;amp;B.
        /// </summary>
        private XmlElement MakeSimpleElem(XmlDocument doc, string tagName, string tagVal)
        {
            XmlElement newElem = doc.CreateElement(tagName);
            newElem.InnerText = tagVal;
            return newElem;
        }

    }
}
