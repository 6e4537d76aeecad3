/*
 * Sends bank checks to QuickBooks Desktop as qbXML requests and records the outcome on a
 * transaction log. Each request is built from a list of Bill rows that together make up one
 * transaction. AddCheck creates a check; UpdateCheck modifies an existing one and first calls
 * GetCheckEditSequence to fetch the check's current EditSequence, which the modify request must
 * carry. Both build their XML with MakeSimpleElem, send it through QBConnection.ProcessRequest and
 * read the one response element. When QuickBooks answers with status 3140 naming a missing payee,
 * account or class, the method creates that record through Vendors, Accounts or General and calls
 * itself again with the same bills.
 */
using QBSync.WebService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Stateless: every method builds its own XmlDocument, so instances share nothing between
    /// calls.
    /// </summary>
    public class Checks
    {
        /// <summary>
        /// Builds one CheckAdd request from pBills. The first bill supplies the payee, reference
        /// number, date, memo and void status. The first bill with a positive cr supplies the bank
        /// account, and each bill with a positive dr and an account mapping becomes one expense
        /// line. It returns true only when a CheckRet is processed; on any early exit it sets log
        /// status, description and detail and reports the message through bgWorker.
        /// </summary>
        public bool AddCheck(List<Bill> pBills, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // Stays false on every path except the one that reads a returned CheckRet, or when a
            // recursive retry returns true.
            bool blnSuccess = false;
            // Any exception below, including an empty pBills (pBills[0] throws) or a null
            // display_as (Trim throws), lands in the catch and is logged as UnkownFailed instead
            // of propagating.
            try
            {
                XmlDocument pXmlDoc = new XmlDocument();
                pXmlDoc.AppendChild(pXmlDoc.CreateXmlDeclaration("1.0", null, null));
                // The qbxml processing instruction carries the SDK version from
                // Common.QuickBookVersion, which tells QuickBooks which schema to validate the
                // request against.
                pXmlDoc.AppendChild(pXmlDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));

                XmlElement qbXML = pXmlDoc.CreateElement("QBXML");
                pXmlDoc.AppendChild(qbXML);

                XmlElement qbXMLMsgsRq = pXmlDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // stopOnError makes QuickBooks stop at the first failing request in the message
                // set; here the set holds a single CheckAddRq.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement checkAddRq = pXmlDoc.CreateElement("CheckAddRq");
                qbXMLMsgsRq.AppendChild(checkAddRq);

                // Children of CheckAdd are appended in the order the qbXML schema expects
                // (AccountRef, PayeeEntityRef, RefNumber, TxnDate, Memo, IsToBePrinted, then
                // expense lines); QuickBooks rejects elements that arrive out of sequence, so new
                // fields must be inserted at their schema position.
                XmlElement checkAdd = pXmlDoc.CreateElement("CheckAdd");
                checkAddRq.AppendChild(checkAdd);

                // Header values are taken from the first bill only; the other bills are read only
                // for the bank account and the expense lines. The payee name is trimmed and then
                // passed to Common.Truncate with a limit of 41.
                string strDisplayName = pBills[0].display_as;
                strDisplayName = Common.Truncate(strDisplayName.Trim(), 41);
                // An empty payee name stops the method before anything is sent, because
                // PayeeEntityRef is written unconditionally below.
                if (string.IsNullOrEmpty(strDisplayName))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Payee Name is empty";
                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Payee Name is empty";
                    bgWorker.ReportProgress(0, "Payee Name is empty");
                    return false;
                }
                // A null reference_number becomes an empty string, so RefNumber is always emitted,
                // possibly empty; the value is passed to Common.Truncate with a limit of 11.
                string strReferenceNumber = Common.Truncate(pBills[0].reference_number == null ? "" : pBills[0].reference_number.ToString(), 11);

                // The first bill with cr > 0 names the account the check is drawn on; later credit
                // lines are ignored. For bills with cr of 0, 0 and 250, the third bill's
                // account_mapping becomes the check's AccountRef.
                Bill drCr = pBills.FirstOrDefault(a => a.cr > 0);
                if (drCr != null)
                {
                    XmlElement accRefCreate = pXmlDoc.CreateElement("AccountRef");
                    checkAdd.AppendChild(accRefCreate);
                    accRefCreate.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", drCr.account_mapping));
                }
                else
                {
                    // With no credit line the check would have no bank account, so the method
                    // fails here without contacting QuickBooks.
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines, unbalanced transaction";
                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "There are no credit lines, unbalanced transaction";
                    bgWorker.ReportProgress(0, "There are no credit lines, unbalanced transaction");
                    return blnSuccess;
                }

                // The payee is referenced by FullName; if QuickBooks has no such name, the
                // response carries status 3140 and the payee branch further down creates the
                // vendor and retries.
                XmlElement payeeEntityRef = pXmlDoc.CreateElement("PayeeEntityRef");
                checkAdd.AppendChild(payeeEntityRef);
                payeeEntityRef.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", strDisplayName));
                checkAdd.AppendChild(MakeSimpleElem(pXmlDoc, "RefNumber", strReferenceNumber));

                // A null transaction_date falls back to the current local time; otherwise the
                // string is parsed with Convert.ToDateTime under the current culture, and a string
                // it cannot parse throws into the catch.
                DateTime dtTransactionDate = Convert.ToDateTime(pBills[0].transaction_date == null ? DateTime.Now.ToString() : pBills[0].transaction_date);
                // TxnDate is written as a four-digit year, two-digit month and two-digit day
                // joined by hyphens, the form qbXML expects, whatever the machine's date settings.
                checkAdd.AppendChild(MakeSimpleElem(pXmlDoc, "TxnDate", dtTransactionDate.ToString("yyyy-MM-dd")));

                // The header memo comes from the first bill and is passed to Common.Truncate with
                // a limit of 25; each expense line below gets its own bill's full memo.
                if (!string.IsNullOrEmpty(pBills[0].memo_of_detail))
                    checkAdd.AppendChild(MakeSimpleElem(pXmlDoc, "Memo", Common.Truncate(pBills[0].memo_of_detail, 25)));

                // Marks the check as not queued for printing.
                checkAdd.AppendChild(MakeSimpleElem(pXmlDoc, "IsToBePrinted", "0"));

                foreach (Bill pBill in pBills)
                {
                    // Credit lines and lines with dr of zero produce no expense line; only debit
                    // amounts become the check's line items.
                    if (pBill.dr > 0)
                    {
                        // A debit bill without an account mapping is skipped without any log
                        // entry, so its amount is left out of the check.
                        if (!string.IsNullOrEmpty(pBill.account_mapping))
                        {
                            XmlElement expenseLineAdd = pXmlDoc.CreateElement("ExpenseLineAdd");
                            checkAdd.AppendChild(expenseLineAdd);

                            XmlElement accRef = pXmlDoc.CreateElement("AccountRef");
                            expenseLineAdd.AppendChild(accRef);
                            accRef.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", pBill.account_mapping));
                            // The format always has two decimals and at least one integer digit
                            // and no grouping, and InvariantCulture forces a period as separator:
                            // 1234.5 becomes "1234.50" and 0.5 becomes "0.50".
                            expenseLineAdd.AppendChild(MakeSimpleElem(pXmlDoc, "Amount", pBill.dr == null ? "" : pBill.dr.ToString("###0.00", CultureInfo.InvariantCulture)));
                            if (!string.IsNullOrEmpty(pBill.memo_of_detail))
                                expenseLineAdd.AppendChild(MakeSimpleElem(pXmlDoc, "Memo", pBill.memo_of_detail));

                            // ClassRef is added only when the bill has a class name, so lines
                            // without one carry no class.
                            string strClassName = pBill.class_name;
                            if (!string.IsNullOrEmpty(strClassName))
                            {
                                XmlElement classRef = pXmlDoc.CreateElement("ClassRef");
                                expenseLineAdd.AppendChild(classRef);
                                classRef.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", strClassName));
                            }
                        }
                    }
                }


                string strXml = pXmlDoc.OuterXml;
                // QBConnection.ProcessRequest sends the XML text and returns QuickBooks' response
                // as a string, which is parsed below.
                string ret = QBConnection.ProcessRequest(strXml);
                XmlDocument pResponseXml = new XmlDocument();
                pResponseXml.LoadXml(ret);
                // GetElementsByTagName searches the whole response; the code expects exactly one
                // CheckAddRs because one request was sent.
                XmlNodeList checkAddRsNodeList = pResponseXml.GetElementsByTagName("CheckAddRs");

                // Any count other than one skips all handling and the method returns false with
                // the log left as the caller passed it.
                if (checkAddRsNodeList.Count == 1)
                {
                    XmlNode checkAddRsNode = checkAddRsNodeList.Item(0);
                    
                    XmlAttributeCollection rsAttributes = checkAddRsNode.Attributes;
                    // The status attributes are read by name; if one is missing, GetNamedItem
                    // yields null and the Value access throws into the catch.
                    string retStatusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string retStatusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string retStatusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    if (Convert.ToInt32(retStatusCode) >= 0)
                    {
                        // The log is marked Failed with QuickBooks' message before the 3140
                        // handling, so if creating the missing record fails, this status is what
                        // remains; a successful retry overwrites it.
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = retStatusMessage;
                        // Status 3140 is QuickBooks' code for a reference to a list entry that
                        // does not exist; the message text decides which kind of entry is created.
                        if (retStatusCode == "3140")
                        {
                            if (retStatusMessage.Contains("There is an invalid reference to QuickBooks Payee"))
                            {
                                log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Payee... " + strDisplayName;
                                Vendors _vendors = new Vendors();
                                // The vendor is built from the first bill; only when QBAddVendor
                                // returns true is the whole check request rebuilt and sent again.
                                if (_vendors.QBAddVendor(pBills[0], "", bgWorker, log))
                                {
                                    // The retry starts from scratch with the same bills, so
                                    // SyncDetail keeps accumulating across attempts and the result
                                    // of the inner call becomes this call's result.
                                    blnSuccess = AddCheck(pBills, bgWorker, log);
                                }
                            }
                            else if (retStatusMessage.Contains("There is an invalid reference to QuickBooks CheckExpenseLineItem Account"))
                            {
                                // Splitting on double quotes pulls the quoted name out of the
                                // message: for a message of the form prefix "Expenses:Office"
                                // suffix, the pieces are the prefix, Expenses:Office and the
                                // suffix, and index 1 is the account path.
                                string[] delimiterChars = { "\"" };
                                string[] strArr = retStatusMessage.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                // A message without a quoted name gives fewer than two pieces;
                                // nothing is created, and the method returns false with the Failed
                                // status set above.
                                if (strArr.Count() > 1)
                                {
                                    string strAccountName = strArr[1];
                                    string strAccType = "";
                                    // The bill whose account_mapping equals the quoted name
                                    // supplies the subtype, type and head that
                                    // Common.GetAccountType turns into the account type for
                                    // creation.
                                    Bill pBill = pBills.First(a => a.account_mapping == strAccountName);
                                    if (pBill != null)
                                    {
                                        strAccType = Common.GetAccountType(pBill.account_subtype, pBill.account_type, pBill.account_head);
                                    }

                                    string strAccName = strAccountName;
                                    // A colon-separated path is split into leaf and parent:
                                    // "Expenses:Office:Supplies" gives the name "Supplies" and the
                                    // parent "Expenses:Office", while "Rent" gives the name "Rent"
                                    // and an empty parent.
                                    string[] strAccArr = strAccountName.Split(':');
                                    if (strAccArr.Count() > 1)
                                        strAccName = strAccArr[strAccArr.Length - 1];

                                    string strParentAccName = "";
                                    // Rejoins every segment except the last with colons to rebuild
                                    // the parent path; for a single segment the loop does not run
                                    // and the parent stays empty.
                                    for (int i = 0; i < strAccArr.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(strParentAccName))
                                            strParentAccName = strAccArr[i];
                                        else
                                            strParentAccName = strParentAccName + ":" + strAccArr[i];
                                    }

                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Account... " + strAccountName;
                                    Accounts _account = new Accounts();
                                    // The account is created as a leaf under its parent; only on
                                    // success is the check resent.
                                    if (_account.AddAccount(strAccName, strParentAccName, strAccType, bgWorker, log))
                                        blnSuccess = AddCheck(pBills, bgWorker, log);
                                }
                            }
                            else if (retStatusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                // Same handling as the expense-line account branch, for messages
                                // that name the account without the CheckExpenseLineItem
                                // qualifier, such as the check's bank account.
                                string[] delimiterChars = { "\"" };
                                string[] strArr = retStatusMessage.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                if (strArr.Count() > 1)
                                {
                                    string strAccountName = strArr[1];
                                    string strAccType = "";
                                    Bill pBill = pBills.First(a => a.account_mapping == strAccountName);
                                    if (pBill != null)
                                    {
                                        strAccType = Common.GetAccountType(pBill.account_subtype, pBill.account_type, pBill.account_head);
                                    }

                                    string strAccName = strAccountName;
                                    string[] strAccArr = strAccountName.Split(':');
                                    if (strAccArr.Count() > 1)
                                        strAccName = strAccArr[strAccArr.Length - 1];

                                    string strParentAccName = "";
                                    for (int i = 0; i < strAccArr.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(strParentAccName))
                                            strParentAccName = strAccArr[i];
                                        else
                                            strParentAccName = strParentAccName + ":" + strAccArr[i];
                                    }

                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Account... " + strAccountName;
                                    Accounts _account = new Accounts();
                                    if (_account.AddAccount(strAccName, strParentAccName, strAccType, bgWorker, log))
                                        blnSuccess = AddCheck(pBills, bgWorker, log);
                                }
                            }
                            else if (retStatusMessage.Contains("There is an invalid reference to QuickBooks Class") || retStatusMessage.Contains("There is an invalid reference to QuickBooks CheckExpenseLineItem Class"))
                            {
                                // Handles a missing class, whether the message names it at the
                                // check level or the expense-line level, by pulling the quoted
                                // class path out the same way as for accounts.
                                string[] delimiterChars = { "\"" };
                                string[] strArr = retStatusMessage.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                if (strArr.Count() > 1)
                                {
                                    string strClassName = strArr[1];
                                    General _general = new General();
                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Class... " + strClassName;

                                    string strName = strClassName;
                                    // Splits the class path into leaf and parent as for accounts;
                                    // strName is computed here but AddClass below receives the
                                    // full path together with the parent path.
                                    string[] strAccArr = strClassName.Split(':');
                                    if (strAccArr.Count() > 1)
                                        strName = strAccArr[strAccArr.Length - 1];

                                    string strParentClassName = "";
                                    for (int i = 0; i < strAccArr.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(strParentClassName))
                                            strParentClassName = strAccArr[i];
                                        else
                                            strParentClassName = strParentClassName + ":" + strAccArr[i];
                                    }

                                    // General.AddClass creates the class; the check is resent only
                                    // when it reports success.
                                    if (_general.AddClass(strClassName, strParentClassName))
                                    {
                                        log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Class added Successfully";
                                        blnSuccess = AddCheck(pBills, bgWorker, log);
                                    }
                                    else
                                    {
                                        // On failure nothing is resent and the method returns
                                        // false with the Failed status and QuickBooks' message
                                        // already on the log.
                                        log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + strClassName);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(retStatusCode) == 0)
                        {
                            // The leading // makes SelectNodes search the whole response document,
                            // not only this node's children.
                            XmlNodeList _XmlNodeList = checkAddRsNode.SelectNodes("//CheckRet");
                            for (int i = 0; i < _XmlNodeList.Count; i++)
                            {
                                XmlNode _XmlNode = _XmlNodeList.Item(i);

                                // TxnID is QuickBooks' identifier for the new check; it is stored
                                // remotely, kept on the log and used for voiding.
                                string QBTxnID = _XmlNode.SelectSingleNode("./TxnID").InnerText;

                                BradavoCustom _bradavoCustom = new BradavoCustom();
                                // Writes the QuickBooks transaction ID and status message back
                                // against the first bill's transaction_master_id via
                                // UpdateSaleQBTxnID.
                                _bradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pBills[0].transaction_master_id, QBTxnID, retStatusMessage);

                                if (_XmlNode.SelectSingleNode("./PayeeEntityRef") != null)
                                {
                                    string VendorListID = _XmlNode.SelectSingleNode("./PayeeEntityRef/ListID").InnerText;
                                    // The vendor ListID is saved only when the first bill has none
                                    // yet; assigning it also changes the caller's Bill object, so
                                    // later calls with the same list see the ID.
                                    if (string.IsNullOrEmpty(pBills[0].qb_vendor_id))
                                    {
                                        pBills[0].qb_vendor_id = VendorListID;
                                        _bradavoCustom.UpdateVendorQBListID(Common.Settings.MasjidKey, pBills[0].vendor_id, VendorListID);
                                    }
                                }

                                if (_XmlNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    // RefNumber is copied to the log when QuickBooks returns one.
                                    log.QBRefNumber = _XmlNode.SelectSingleNode("./RefNumber").InnerText;
                                }

                                // A transaction marked VOIDED is first created as a normal check
                                // and then voided through QBTransaction.VoidTxn using the new
                                // TxnID.
                                if (pBills[0].fin_status == "VOIDED")
                                {
                                    // VoidTxn's result is not examined; the messages and Success
                                    // status below are set either way.
                                    QBTransaction.VoidTxn("Check", QBTxnID, pBills[0].transaction_master_id, bgWorker, log);

                                    log.StatusDesc = "Check Added and Voided";
                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Check added and Voided Successfully";
                                    bgWorker.ReportProgress(0, "Check added and Voided Successfully");
                                }
                                else
                                {
                                    log.StatusDesc = "Check Added";
                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Check added Successfully";
                                    bgWorker.ReportProgress(0, "Check added Successfully");
                                }

                                // The log gets QuickBooks' ID, IsEdit false to mark a create
                                // rather than a modify, and Success.
                                log.QBId = QBTxnID;
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                blnSuccess = true;
                                // Returns inside the loop, so only the first CheckRet is
                                // processed.
                                return blnSuccess;
                            }
                        }
                        else
                        {
                            // Negative status codes record QuickBooks' message and return false.
                            log.SyncDetail = log.SyncDetail + System.Environment.NewLine + retStatusMessage;
                            bgWorker.ReportProgress(0, retStatusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ReportProgress requires the BackgroundWorker to have WorkerReportsProgress set;
                // otherwise it throws, and a throw here would escape the method.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                // Exceptions are logged with the UnkownFailed code, distinct from the Failed code
                // used for QuickBooks-reported or validation errors.
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail = log.SyncDetail + System.Environment.NewLine + ex.Message;
            }
            return blnSuccess;
        }

        /// <summary>
        /// Modifies the QuickBooks check whose TxnID is stored on the first bill, rebuilding its
        /// header and expense lines from the bills the same way AddCheck does. It returns true only
        /// when a CheckRet is processed, and sets IsEdit to true on that path.
        /// </summary>
        public bool UpdateCheck(List<Bill> pBill, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool blnSuccess = false;
            try
            {
                // A bill without a QuickBooks TxnID has nothing to modify; the method returns
                // false without touching the log or reporting progress.
                if (string.IsNullOrEmpty(pBill[0].qb_txn_id))
                    return blnSuccess;
                // The current EditSequence is fetched first because QuickBooks accepts a modify
                // only when it carries the check's latest EditSequence; an empty result means the
                // query found no check with that TxnID.
                string strEditSeq = GetCheckEditSequence(pBill[0].qb_txn_id);
                if (string.IsNullOrEmpty(strEditSeq))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Record not found in QuickBooks";
                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Record '" + pBill[0].qb_txn_id + "' not found in QuickBooks";
                    bgWorker.ReportProgress(0, "Record not found in QuickBooks");
                    return blnSuccess;
                }

                XmlDocument pXmlDoc = new XmlDocument();
                pXmlDoc.AppendChild(pXmlDoc.CreateXmlDeclaration("1.0", null, null));
                pXmlDoc.AppendChild(pXmlDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));

                XmlElement qbXML = pXmlDoc.CreateElement("QBXML");
                pXmlDoc.AppendChild(qbXML);

                XmlElement qbXMLMsgsRq = pXmlDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement checkModRq = pXmlDoc.CreateElement("CheckModRq");
                qbXMLMsgsRq.AppendChild(checkModRq);

                XmlElement checkMod = pXmlDoc.CreateElement("CheckMod");
                checkModRq.AppendChild(checkMod);
                // TxnID and EditSequence must come first inside CheckMod, ahead of the fields
                // being changed.
                checkMod.AppendChild(MakeSimpleElem(pXmlDoc, "TxnID", pBill[0].qb_txn_id));
                checkMod.AppendChild(MakeSimpleElem(pXmlDoc, "EditSequence", strEditSeq));

                // Unlike AddCheck, an empty payee name is not an error here; PayeeEntityRef is
                // then omitted below and the payee is not changed.
                string strDisplayName = pBill[0].display_as;
                strDisplayName = Common.Truncate(strDisplayName.Trim(), 41);
                string strReferenceNumber = Common.Truncate(pBill[0].reference_number == null ? "" : pBill[0].reference_number.ToString(), 11);

                // As in AddCheck, the first bill with a positive cr supplies the bank account, and
                // without one nothing is sent.
                Bill drCr = pBill.FirstOrDefault(a => a.cr > 0);
                if (drCr != null)
                {
                    XmlElement accRefCreate = pXmlDoc.CreateElement("AccountRef");
                    checkMod.AppendChild(accRefCreate);
                    accRefCreate.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", drCr.account_mapping));
                }
                else
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines, unbalanced transaction";
                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "There are no credit lines, unbalanced transaction";
                    bgWorker.ReportProgress(0, "There are no credit lines, unbalanced transaction");
                    return blnSuccess;
                }

                if (!string.IsNullOrEmpty(strDisplayName))
                {
                    XmlElement payeeEntityRef = pXmlDoc.CreateElement("PayeeEntityRef");
                    checkMod.AppendChild(payeeEntityRef);
                    payeeEntityRef.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", strDisplayName));
                }


                checkMod.AppendChild(MakeSimpleElem(pXmlDoc, "RefNumber", strReferenceNumber));

                DateTime dtTransactionDate = Convert.ToDateTime(pBill[0].transaction_date == null ? DateTime.Now.ToString() : pBill[0].transaction_date);
                checkMod.AppendChild(MakeSimpleElem(pXmlDoc, "TxnDate", dtTransactionDate.ToString("yyyy-MM-dd")));

                if (!string.IsNullOrEmpty(pBill[0].memo_of_detail))
                    checkMod.AppendChild(MakeSimpleElem(pXmlDoc, "Memo", Common.Truncate(pBill[0].memo_of_detail, 25)));

                checkMod.AppendChild(MakeSimpleElem(pXmlDoc, "IsToBePrinted", "0"));
                
                // Each debit bill with an account mapping becomes an ExpenseLineMod; bills without
                // one are skipped without a log entry.
                foreach (Bill pBillLine in pBill)
                {
                    if (pBillLine.dr > 0)
                    {
                        if (!string.IsNullOrEmpty(pBillLine.account_mapping))
                        {
                            XmlElement expenseLineMod = pXmlDoc.CreateElement("ExpenseLineMod");
                            checkMod.AppendChild(expenseLineMod);

                            // A TxnLineID of -1 tells QuickBooks to add the line as new; in a mod
                            // request, existing lines that are not listed are dropped, so the
                            // bills replace the check's previous expense lines.
                            expenseLineMod.AppendChild(MakeSimpleElem(pXmlDoc, "TxnLineID", "-1"));

                            XmlElement accRef = pXmlDoc.CreateElement("AccountRef");
                            expenseLineMod.AppendChild(accRef);
                            accRef.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", pBillLine.account_mapping));
                            // Same amount format as in AddCheck: two decimals and a period
                            // separator, so 80 becomes "80.00".
                            expenseLineMod.AppendChild(MakeSimpleElem(pXmlDoc, "Amount", pBillLine.dr == null ? "" : pBillLine.dr.ToString("###0.00", CultureInfo.InvariantCulture)));

                            if (!string.IsNullOrEmpty(pBillLine.memo_of_detail))
                                expenseLineMod.AppendChild(MakeSimpleElem(pXmlDoc, "Memo", pBillLine.memo_of_detail));

                            string strClassName = pBillLine.class_name;
                            // Unlike AddCheck, a ClassRef is appended for every line here,
                            // carrying class_name as it stands.
                            XmlElement classRef = pXmlDoc.CreateElement("ClassRef");
                            expenseLineMod.AppendChild(classRef);
                            classRef.AppendChild(MakeSimpleElem(pXmlDoc, "FullName", strClassName));
                        }
                    }
                }

                string strXml = pXmlDoc.OuterXml;
                // The modify request is sent and answered the same way as the add request.
                string ret = QBConnection.ProcessRequest(strXml);
                XmlDocument pResponseXml = new XmlDocument();
                pResponseXml.LoadXml(ret);
                XmlNodeList checkModRsNodeList = pResponseXml.GetElementsByTagName("CheckModRs");
                
                // Any count other than one returns false with the log left as the caller passed
                // it.
                if (checkModRsNodeList.Count == 1)
                {
                    XmlNode checkModRsNode = checkModRsNodeList.Item(0);
                    
                    XmlAttributeCollection rsAttributes = checkModRsNode.Attributes;
                    string retStatusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string retStatusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string retStatusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    if (Convert.ToInt32(retStatusCode) >= 0)
                    {
                        // As in AddCheck, Failed is recorded first and remains unless a retry
                        // after creating a missing record succeeds.
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = retStatusMessage;
                        if (retStatusCode == "3140")
                        {
                            if (retStatusMessage.Contains("There is an invalid reference to QuickBooks Payee"))
                            {
                                log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Payee... " + strDisplayName;
                                Vendors _vendors = new Vendors();
                                // After the vendor is created, the whole modify is rebuilt; the
                                // retry fetches a fresh EditSequence, which matters because the
                                // failed attempt may have left the old one stale.
                                if (_vendors.QBAddVendor(pBill[0], "", bgWorker, log))
                                    blnSuccess = UpdateCheck(pBill, bgWorker, log);
                            }
                            else if (retStatusMessage.Contains("There is an invalid reference to QuickBooks CheckExpenseLineItem Account"))
                            {
                                // Same quoted-name extraction and leaf/parent split as in
                                // AddCheck; for "Assets:Bank:Checking" the account "Checking" is
                                // created under "Assets:Bank".
                                string[] delimiterChars = { "\"" };
                                string[] strArr = retStatusMessage.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                if (strArr.Count() > 1)
                                {
                                    string strAccountName = strArr[1];
                                    string strAccType = "";
                                    Bill pBillLine = pBill.First(a => a.account_mapping == strAccountName);
                                    if (pBillLine != null)
                                    {
                                        strAccType = Common.GetAccountType(pBillLine.account_subtype, pBillLine.account_type, pBillLine.account_head);
                                    }

                                    string strAccName = strAccountName;
                                    string[] strAccArr = strAccountName.Split(':');
                                    if (strAccArr.Count() > 1)
                                        strAccName = strAccArr[strAccArr.Length - 1];

                                    string strParentAccName = "";
                                    for (int i = 0; i < strAccArr.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(strParentAccName))
                                            strParentAccName = strAccArr[i];
                                        else
                                            strParentAccName = strParentAccName + ":" + strAccArr[i];
                                    }

                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Account... " + strAccountName;
                                    Accounts _account = new Accounts();
                                    if (_account.AddAccount(strAccName, strParentAccName, strAccType, bgWorker, log))
                                        blnSuccess = UpdateCheck(pBill, bgWorker, log);
                                }
                            }
                            else if (retStatusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                // Handles messages naming an account without the
                                // CheckExpenseLineItem qualifier, identically to the branch above.
                                string[] delimiterChars = { "\"" };
                                string[] strArr = retStatusMessage.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                if (strArr.Count() > 1)
                                {
                                    string strAccountName = strArr[1];
                                    string strAccType = "";
                                    Bill pBillLine = pBill.First(a => a.account_mapping == strAccountName);
                                    if (pBillLine != null)
                                    {
                                        strAccType = Common.GetAccountType(pBillLine.account_subtype, pBillLine.account_type, pBillLine.account_head);
                                    }

                                    string strAccName = strAccountName;
                                    string[] strAccArr = strAccountName.Split(':');
                                    if (strAccArr.Count() > 1)
                                        strAccName = strAccArr[strAccArr.Length - 1];

                                    string strParentAccName = "";
                                    for (int i = 0; i < strAccArr.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(strParentAccName))
                                            strParentAccName = strAccArr[i];
                                        else
                                            strParentAccName = strParentAccName + ":" + strAccArr[i];
                                    }

                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Account... " + strAccountName;
                                    Accounts _account = new Accounts();
                                    if (_account.AddAccount(strAccName, strParentAccName, strAccType, bgWorker, log))
                                        blnSuccess = UpdateCheck(pBill, bgWorker, log);
                                }
                            }
                            else if (retStatusMessage.Contains("There is an invalid reference to QuickBooks Class") || retStatusMessage.Contains("There is an invalid reference to QuickBooks CheckExpenseLineItem Class"))
                            {
                                // Missing classes are created with the full path and the parent
                                // path, then the modify is retried.
                                string[] delimiterChars = { "\"" };
                                string[] strArr = retStatusMessage.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                if (strArr.Count() > 1)
                                {
                                    string strClassName = strArr[1];

                                    General _general = new General();
                                    log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Adding Class... " + strClassName;
                                    string strName = strClassName;
                                    string[] strAccArr = strClassName.Split(':');
                                    if (strAccArr.Count() > 1)
                                        strName = strAccArr[strAccArr.Length - 1];

                                    string strParentClassName = "";
                                    for (int i = 0; i < strAccArr.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(strParentClassName))
                                            strParentClassName = strAccArr[i];
                                        else
                                            strParentClassName = strParentClassName + ":" + strAccArr[i];
                                    }

                                    if (_general.AddClass(strClassName, strParentClassName))
                                    {
                                        log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Class added Successfully";
                                        blnSuccess = UpdateCheck(pBill, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + strClassName);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(retStatusCode) == 0)
                        {
                            // Searches the whole response for CheckRet and handles only the first
                            // one, as AddCheck does.
                            XmlNodeList _XmlNodeList = checkModRsNode.SelectNodes("//CheckRet");
                            for (int i = 0; i < _XmlNodeList.Count; i++)
                            {
                                XmlNode _XmlNode = _XmlNodeList.Item(i);

                                string QBTxnID = _XmlNode.SelectSingleNode("./TxnID").InnerText;

                                BradavoCustom _bradavoCustom = new BradavoCustom();
                                // Writes the TxnID and status message back against the first
                                // bill's transaction_master_id, the same call AddCheck makes.
                                _bradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pBill[0].transaction_master_id, QBTxnID, retStatusMessage);

                                if (_XmlNode.SelectSingleNode("./PayeeEntityRef") != null)
                                {
                                    string VendorListID = _XmlNode.SelectSingleNode("./PayeeEntityRef/ListID").InnerText;
                                    // The vendor ListID is saved only if the first bill has none,
                                    // and the caller's Bill object is updated too.
                                    if (string.IsNullOrEmpty(pBill[0].qb_vendor_id))
                                    {
                                        pBill[0].qb_vendor_id = VendorListID;
                                        _bradavoCustom.UpdateVendorQBListID(Common.Settings.MasjidKey, pBill[0].vendor_id, VendorListID);
                                    }
                                }

                                if (_XmlNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = _XmlNode.SelectSingleNode("./RefNumber").InnerText;
                                }

                                log.StatusDesc = "Check Updated";
                                log.SyncDetail = log.SyncDetail + System.Environment.NewLine + "Check updated Successfully";
                                bgWorker.ReportProgress(0, "Check updated Successfully");

                                log.QBId = QBTxnID;
                                // IsEdit true marks this log entry as a modification rather than a
                                // creation.
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                blnSuccess = true;
                                return blnSuccess;
                            }
                        }
                        else
                        {
                            // Negative status codes record QuickBooks' message and return false.
                            log.SyncDetail = log.SyncDetail + System.Environment.NewLine + retStatusMessage;
                            bgWorker.ReportProgress(0, retStatusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Also catches exceptions rethrown by GetCheckEditSequence, so a failed
                // edit-sequence query is logged here as UnkownFailed.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail = log.SyncDetail + System.Environment.NewLine + ex.Message;
            }
            return blnSuccess;
        }

        /// <summary>
        /// Queries QuickBooks for one check by TxnID and returns its EditSequence, or an empty
        /// string when the response holds no single CheckQueryRs or no CheckRet. Exceptions are
        /// rethrown to the caller instead of being logged.
        /// </summary>
        private string GetCheckEditSequence(string TxnID)
        {
            string bResult = "";
            try
            {
                XmlDocument pXmlDocInvBal = new XmlDocument();
                // This request's XML declaration carries Common.XMLEncoding, while the add and
                // modify requests leave the encoding out.
                pXmlDocInvBal.AppendChild(pXmlDocInvBal.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                pXmlDocInvBal.AppendChild(pXmlDocInvBal.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));

                XmlElement qbXMLInvBal = pXmlDocInvBal.CreateElement("QBXML");
                pXmlDocInvBal.AppendChild(qbXMLInvBal);

                XmlElement qbXMLMsgsRqInvBal = pXmlDocInvBal.CreateElement("QBXMLMsgsRq");
                qbXMLInvBal.AppendChild(qbXMLMsgsRqInvBal);
                qbXMLMsgsRqInvBal.SetAttribute("onError", "stopOnError");

                XmlElement checkQueryRq = pXmlDocInvBal.CreateElement("CheckQueryRq");
                qbXMLMsgsRqInvBal.AppendChild(checkQueryRq);
                checkQueryRq.AppendChild(MakeSimpleElem(pXmlDocInvBal, "TxnID", TxnID));
                // IncludeRetElement limits the returned CheckRet to TxnID and EditSequence, so the
                // response stays small; only EditSequence is read.
                checkQueryRq.AppendChild(MakeSimpleElem(pXmlDocInvBal, "IncludeRetElement", "TxnID"));
                checkQueryRq.AppendChild(MakeSimpleElem(pXmlDocInvBal, "IncludeRetElement", "EditSequence"));

                string strXML = pXmlDocInvBal.OuterXml;
                string ret = QBConnection.ProcessRequest(strXML);

                XmlDocument pResponseXml = new XmlDocument();
                pResponseXml.LoadXml(ret);
                XmlNodeList checkQueryRsNodeList = pResponseXml.GetElementsByTagName("CheckQueryRs");

                if (checkQueryRsNodeList.Count == 1)
                {
                    XmlNode checkQueryRsNode = checkQueryRsNodeList.Item(0);
                    
                    XmlAttributeCollection rsAttributes = checkQueryRsNode.Attributes;
                    string retStatusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string retStatusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string retStatusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // Every query's status is written to the application log, whatever its
                    // outcome.
                    Common.ApplicationLog(checkQueryRsNode.Name + " - " + retStatusCode, retStatusMessage, retStatusSeverity);
                    // Non-negative codes go on to look for a CheckRet; a status reporting that no
                    // match was found yields no CheckRet, so the empty string is returned.
                    if (Convert.ToInt32(retStatusCode) >= 0)
                    {
                        XmlNodeList _XmlNodeList = checkQueryRsNode.SelectNodes("//CheckRet");
                        for (int i = 0; i < _XmlNodeList.Count; i++)
                        {
                            XmlNode _XmlNode = _XmlNodeList.Item(i);
                            // If a CheckRet lacks EditSequence, SelectSingleNode returns null and
                            // InnerText throws, which the catch rethrows.
                            bResult = _XmlNode.SelectSingleNode("./EditSequence").InnerText;
                            return bResult;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Rethrows so the caller's catch handles logging and sets the failure status.
                throw err;
            }
            // Reached when nothing matched; UpdateCheck treats the empty string as "record not
            // found".
            return bResult;
        }
        /// <summary>
        /// Creates a leaf element holding tagVal as text; setting InnerText stores the value as
        /// text, so characters such as &amp; and &lt; are escaped when the document is serialized.
        /// </summary>
        private XmlElement MakeSimpleElem(XmlDocument doc, string tagName, string tagVal)
        {
            XmlElement el = doc.CreateElement(tagName);
            el.InnerText = tagVal;
            return el;
        }
    }
}
