/*
 * Turns a list of sale rows into a balanced QuickBooks journal entry, either as a new entry or as
 * a change to an existing one, using qbXML requests. Each request is built as an XmlDocument, sent
 * as one string through QBConnection.ProcessRequest, and the reply is parsed for the matching
 * response element and its status attributes. Header fields such as date, reference number and the
 * IDs used afterwards come from the first sale; each sale then adds one debit or credit line. When
 * QuickBooks rejects an unknown account, the account is created through Accounts.AddAccount and
 * the same call is run again. A successful call stores the QuickBooks transaction ID back through
 * BradavoCustom and records the outcome in the MdlTransactionLog passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using QBSync.WebService;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Holds no state of its own, so every call builds its own request documents and any instance
    /// can be reused.
    /// </summary>
    public class JournalEntry
    {
        #region Add Modify Delete

        /// <summary>
        /// Returns true only when QuickBooks confirms the add, or when a retry after adding a
        /// missing account succeeds. Progress text goes to bgWorker and results go into log;
        /// exceptions, including an empty pSales list, are caught and recorded rather than thrown.
        /// </summary>
        public bool AddJournalEntry(List<Sale> pSales, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // Stays false for a negative status code, for a reply without exactly one
            // JournalEntryAddRs, and for a failed account add.
            bool bRet = false;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // The processing instruction carries the qbXML version from Common, which
                // QuickBooks uses to decide which request elements it accepts.
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", null, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // With stopOnError QuickBooks stops at the first failing request; here there is
                // only one request per document.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement JournalEntryAddRq = xmldoc.CreateElement("JournalEntryAddRq");
                qbXMLMsgsRq.AppendChild(JournalEntryAddRq);
                XmlElement JournalEntryAdd = xmldoc.CreateElement("JournalEntryAdd");
                JournalEntryAddRq.AppendChild(JournalEntryAdd);

                // A null date falls back to now, formatted and parsed back in the current culture;
                // a non-null date string must parse in that culture or the catch block records the
                // failure.
                DateTime TxnDate = Convert.ToDateTime(pSales[0].transaction_date == null ? DateTime.Now.ToString() : pSales[0].transaction_date);
                JournalEntryAdd.AppendChild(MakeSimpleElem(xmldoc, "TxnDate", TxnDate.ToString("yyyy-MM-dd")));
                // A null reference number becomes an empty string before Common.Truncate limits it
                // to 11.
                String RefNumber = (pSales[0].reference_number == null ? "" : pSales[0].reference_number);
                RefNumber = Common.Truncate(RefNumber, 11);
                JournalEntryAdd.AppendChild(MakeSimpleElem(xmldoc, "RefNumber", RefNumber));

                // Rows are written in list order, so the journal lines appear in QuickBooks in the
                // same order as pSales.
                foreach (Sale pSale in pSales)
                {
                    // A null mapping becomes an empty account name, which QuickBooks then reports
                    // as an invalid account reference.
                    String AccountName = (pSale.account_mapping == null ? "" : pSale.account_mapping);
                    // dr wins when both dr and cr are positive, and a row with neither positive
                    // produces no line at all.
                    if (pSale.dr > 0)
                    {
                        XmlElement JournalDebitLine = xmldoc.CreateElement("JournalDebitLine");
                        JournalEntryAdd.AppendChild(JournalDebitLine);
                        XmlElement AccountRef = xmldoc.CreateElement("AccountRef");
                        JournalDebitLine.AppendChild(AccountRef);
                        AccountRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", AccountName));
                        // The invariant "###0.00" format always gives two decimals with a dot and
                        // no grouping, e.g. 1234.5 becomes "1234.50" and 0.5 becomes "0.50".
                        JournalDebitLine.AppendChild(MakeSimpleElem(xmldoc, "Amount", (pSale.dr.ToString("###0.00", CultureInfo.InvariantCulture))));
                        // Memo is left out entirely when empty rather than sent as an empty
                        // element.
                        if (!string.IsNullOrEmpty(pSale.memo_of_detail))
                            JournalDebitLine.AppendChild(MakeSimpleElem(xmldoc, "Memo", pSale.memo_of_detail));
                    }
                    else if (pSale.cr > 0)
                    {
                        XmlElement JournalCreditLine = xmldoc.CreateElement("JournalCreditLine");
                        JournalEntryAdd.AppendChild(JournalCreditLine);
                        XmlElement AccountRef = xmldoc.CreateElement("AccountRef");
                        JournalCreditLine.AppendChild(AccountRef);
                        AccountRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", AccountName));
                        JournalCreditLine.AppendChild(MakeSimpleElem(xmldoc, "Amount", (pSale.cr.ToString("###0.00", CultureInfo.InvariantCulture))));
                        if (!string.IsNullOrEmpty(pSale.memo_of_detail))
                            JournalCreditLine.AppendChild(MakeSimpleElem(xmldoc, "Memo", pSale.memo_of_detail));
                    }
                }

                string inString = xmldoc.OuterXml;
                // ProcessRequest is a blocking round trip; its reply is loaded as XML, and
                // malformed output ends in the catch block.
                string outString = QBConnection.ProcessRequest(inString);

                XmlDocument responseXmlDoc = new XmlDocument();
                responseXmlDoc.LoadXml(outString);
                XmlNodeList responseNodeList;
                responseNodeList = responseXmlDoc.GetElementsByTagName("JournalEntryAddRs");
                // If the reply holds zero or several JournalEntryAddRs elements, nothing is logged
                // here and the method returns false.
                if (responseNodeList.Count == 1)
                {
                    XmlNode responseNode = responseNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = responseNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // Negative codes skip all of the branches below, leaving log untouched.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        // Failed is set first so that every non-success path below keeps it; only
                        // the success branch overwrites it.
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;
                        // Code 3140 with the invalid-account text triggers creating the account
                        // and retrying; other 3140 messages only leave the Failed status.
                        if (statusCode == "3140")
                        {
                            //Error Invalid name reference
                            if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                // The account name is taken as the first quoted part of the
                                // message: for a message of the form text "Rent" text, the split
                                // gives three pieces and piece 1 is Rent.
                                var arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (arrStr.Count() > 1)
                                {
                                    var AccountName = arrStr[1];

                                    var account_subtype = "";
                                    // The account type is looked up from the first sale mapped to
                                    // that exact name; with no match an empty type is passed to
                                    // AddAccount.
                                    var pSale = pSales.FirstOrDefault(c => c.account_mapping == AccountName);
                                    if (pSale != null)
                                    {
                                        account_subtype = Common.GetAccountType(pSale.account_subtype, pSale.account_type, pSale.account_head);
                                    }


                                    var Name = AccountName;
                                    // A colon path is split into leaf and parent:
                                    // "Income:Sales:Online" gives Name "Online" and ParentName
                                    // "Income:Sales", while "Cash" gives Name "Cash" and an empty
                                    // parent.
                                    var arrName = AccountName.Split(new char[] { ':' });
                                    if (arrName.Count() > 1) Name = arrName[arrName.Length - 1];
                                    string ParentName = "";
                                    // Rejoins every segment but the last with colons, so the
                                    // parent keeps its full path.
                                    for (int i = 0; i < arrName.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentName)) ParentName = arrName[i];
                                        else ParentName = ParentName + ":" + arrName[i];
                                    }

                                    log.SyncDetail += Environment.NewLine + "Adding Account... " + AccountName;
                                    Accounts accounts = new Accounts();
                                    // The retry sends the whole request again; if another account
                                    // is missing it repeats this step, one account per round trip.
                                    if (accounts.AddAccount(Name, ParentName, account_subtype, bgWorker, log))
                                        bRet = AddJournalEntry(pSales, bgWorker, log);
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            XmlNodeList aList;
                            // The XPath starts with //, so it searches the whole reply document
                            // rather than only under responseNode.
                            aList = responseNode.SelectNodes("//JournalEntryRet");

                            for (int i = 0; i < aList.Count; i++)
                            {
                                XmlNode aNode = aList.Item(i);
                                string txnID = aNode.SelectSingleNode("./TxnID").InnerText;

                                BradavoCustom bradavo = new BradavoCustom();
                                // The new TxnID is written back against the first sale's
                                // transaction_master_id so later runs can take the update path.
                                bradavo.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pSales[0].transaction_master_id, txnID, statusMessage);

                                // RefNumber may be absent from the reply, so it is read only when
                                // present.
                                if (aNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = aNode.SelectSingleNode("./RefNumber").InnerText;
                                }

                                // A voided source transaction is first added and then voided in
                                // QuickBooks; VoidTxn's result is not checked, and log is still
                                // marked Success below.
                                if (pSales[0].fin_status == "VOIDED")
                                {
                                    QBTransaction.VoidTxn("JournalEntry", txnID, pSales[0].transaction_master_id, bgWorker, log);
                                    log.StatusDesc = "Journal Entry Added and Voided";
                                    log.SyncDetail += Environment.NewLine + "Journal Entry added and Voided Successfully";
                                    bgWorker.ReportProgress(0, "Journal Entry added and Voided Successfully");
                                }
                                else
                                {
                                    log.StatusDesc = "Journal Entry Added";
                                    log.SyncDetail += Environment.NewLine + "Journal Entry added Successfully";
                                    bgWorker.ReportProgress(0, "Journal Entry added Successfully");
                                }

                                // IsEdit false marks this log entry as an add, as opposed to the
                                // update path.
                                log.QBId = txnID;
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                bRet = true;
                                // Only the first JournalEntryRet is processed.
                                break;
                            }
                        }
                        else
                        {
                            // Positive codes other than 3140, i.e. warnings, return false after
                            // logging the message, with log.StatusCode still Failed.
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including parse errors and ones rethrown by helper calls, ends
                // here with UnkownFailed status and false returned.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// Replaces the lines of an existing entry identified by the first sale's qb_txn_id;
        /// returns false at once when that ID is empty. It mirrors AddJournalEntry, including the
        /// missing-account retry, but needs a fresh EditSequence first.
        /// </summary>
        public bool UpdateJournalEntry(List<Sale> pSales, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool bRet = false;
            try
            {
                // Returning here leaves log unchanged, so the caller sees false with no failure
                // text.
                if (string.IsNullOrEmpty(pSales[0].qb_txn_id)) return bRet;

                // QuickBooks rejects a modify unless it carries the current EditSequence, so it is
                // queried just before building the request; an exception from the query lands in
                // this method's catch.
                string EditSequence = GetJournalEntryEditSequence(pSales[0].qb_txn_id);

                // An empty sequence means the query found no entry with that TxnID, or the reply
                // did not have the expected form.
                if (string.IsNullOrEmpty(EditSequence))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Record not found in QuickBooks";
                    log.SyncDetail += Environment.NewLine + "Record '" + pSales[0].qb_txn_id + "' not found in QuickBooks";
                    bgWorker.ReportProgress(0, "Record not found in QuickBooks");
                    return bRet;
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", null, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement JournalEntryModRq = xmldoc.CreateElement("JournalEntryModRq");
                qbXMLMsgsRq.AppendChild(JournalEntryModRq);
                XmlElement JournalEntryMod = xmldoc.CreateElement("JournalEntryMod");
                JournalEntryModRq.AppendChild(JournalEntryMod);

                JournalEntryMod.AppendChild(MakeSimpleElem(xmldoc, "TxnID", pSales[0].qb_txn_id));
                // TxnID and EditSequence must come before the other fields, matching the order the
                // modify request expects.
                JournalEntryMod.AppendChild(MakeSimpleElem(xmldoc, "EditSequence", EditSequence));
                DateTime TxnDate = Convert.ToDateTime(pSales[0].transaction_date == null ? DateTime.Now.ToString() : pSales[0].transaction_date);
                JournalEntryMod.AppendChild(MakeSimpleElem(xmldoc, "TxnDate", TxnDate.ToString("yyyy-MM-dd")));
                String RefNumber = (pSales[0].reference_number == null ? "" : pSales[0].reference_number);
                RefNumber = Common.Truncate(RefNumber, 11);
                JournalEntryMod.AppendChild(MakeSimpleElem(xmldoc, "RefNumber", RefNumber));

                // All lines are sent again from pSales rather than merged with the lines already
                // in QuickBooks.
                foreach (Sale pSale in pSales)
                {
                    String AccountName = (pSale.account_mapping == null ? "" : pSale.account_mapping);

                    if (pSale.dr > 0)
                    {
                        XmlElement JournalDebitLine = xmldoc.CreateElement("JournalLineMod");
                        JournalEntryMod.AppendChild(JournalDebitLine);
                        // TxnLineID -1 sends each line as a new one instead of matching an
                        // existing line ID.
                        JournalDebitLine.AppendChild(MakeSimpleElem(xmldoc, "TxnLineID", "-1"));
                        // Unlike the add request, a modify line is a single JournalLineMod element
                        // whose type is given by JournalLineType.
                        JournalDebitLine.AppendChild(MakeSimpleElem(xmldoc, "JournalLineType", "Debit"));
                        XmlElement AccountRef = xmldoc.CreateElement("AccountRef");
                        JournalDebitLine.AppendChild(AccountRef);
                        AccountRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", AccountName));
                        JournalDebitLine.AppendChild(MakeSimpleElem(xmldoc, "Amount", (pSale.dr.ToString("###0.00", CultureInfo.InvariantCulture))));
                        if (!string.IsNullOrEmpty(pSale.memo_of_detail))
                            JournalDebitLine.AppendChild(MakeSimpleElem(xmldoc, "Memo", pSale.memo_of_detail));
                    }
                    else if (pSale.cr > 0)
                    {
                        XmlElement JournalCreditLine = xmldoc.CreateElement("JournalLineMod");
                        JournalEntryMod.AppendChild(JournalCreditLine);
                        JournalCreditLine.AppendChild(MakeSimpleElem(xmldoc, "TxnLineID", "-1"));
                        JournalCreditLine.AppendChild(MakeSimpleElem(xmldoc, "JournalLineType", "Credit"));
                        XmlElement AccountRef = xmldoc.CreateElement("AccountRef");
                        JournalCreditLine.AppendChild(AccountRef);
                        AccountRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", AccountName));
                        JournalCreditLine.AppendChild(MakeSimpleElem(xmldoc, "Amount", (pSale.cr.ToString("###0.00", CultureInfo.InvariantCulture))));
                        if (!string.IsNullOrEmpty(pSale.memo_of_detail))
                            JournalCreditLine.AppendChild(MakeSimpleElem(xmldoc, "Memo", pSale.memo_of_detail));
                    }
                }

                string inString = xmldoc.OuterXml;
                string outString = QBConnection.ProcessRequest(inString);

                XmlDocument responseXmlDoc = new XmlDocument();
                responseXmlDoc.LoadXml(outString);
                XmlNodeList responseNodeList;
                responseNodeList = responseXmlDoc.GetElementsByTagName("JournalEntryModRs");
                if (responseNodeList.Count == 1)
                {
                    XmlNode responseNode = responseNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = responseNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // Status handling follows the add path: Failed first, 3140 triggers account
                    // creation, 0 is success, other positive codes return false.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;
                        if (statusCode == "3140")
                        {
                            //Error Invalid name reference
                            if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                            {
                                var arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (arrStr.Count() > 1)
                                {
                                    var AccountName = arrStr[1];

                                    var account_subtype = "";
                                    var pSale = pSales.FirstOrDefault(c => c.account_mapping == AccountName);
                                    if (pSale != null)
                                    {
                                        account_subtype = Common.GetAccountType(pSale.account_subtype, pSale.account_type, pSale.account_head);
                                    }


                                    var Name = AccountName;
                                    var arrName = AccountName.Split(new char[] { ':' });
                                    if (arrName.Count() > 1) Name = arrName[arrName.Length - 1];
                                    string ParentName = "";
                                    for (int i = 0; i < arrName.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(ParentName)) ParentName = arrName[i];
                                        else ParentName = ParentName + ":" + arrName[i];
                                    }

                                    log.SyncDetail += Environment.NewLine + "Adding Account... " + AccountName;
                                    Accounts accounts = new Accounts();
                                    // The retry calls UpdateJournalEntry again, which reads a new
                                    // EditSequence before resending.
                                    if (accounts.AddAccount(Name, ParentName, account_subtype, bgWorker, log))
                                        bRet = UpdateJournalEntry(pSales, bgWorker, log);
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            XmlNodeList aList;
                            // Searches the whole reply; only the first JournalEntryRet is used
                            // because of the break below.
                            aList = responseNode.SelectNodes("//JournalEntryRet");
                            for (int i = 0; i < aList.Count; i++)
                            {
                                XmlNode aNode = aList.Item(i);
                                string txnID = aNode.SelectSingleNode("./TxnID").InnerText;

                                BradavoCustom bradavo = new BradavoCustom();
                                bradavo.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pSales[0].transaction_master_id, txnID, statusMessage);

                                if (aNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = aNode.SelectSingleNode("./RefNumber").InnerText;
                                }

                                log.StatusDesc = "Journal Entry Updated";
                                log.SyncDetail += Environment.NewLine + "Journal Entry updated Successfully";
                                bgWorker.ReportProgress(0, "Journal Entry updated Successfully");

                                log.QBId = txnID;
                                // IsEdit true marks this log entry as an update.
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                bRet = true;
                                break;
                            }
                        }
                        else
                        {
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// Returns the current EditSequence for TxnID, or an empty string when the reply has no
        /// single JournalEntryQueryRs, a negative status, or no JournalEntryRet. Exceptions are
        /// passed on to the caller.
        /// </summary>
        public string GetJournalEntryEditSequence(string TxnID)
        {
            string strEditSequence = "";
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // This request alone sets the declaration encoding from Common.XMLEncoding; the
                // add and modify requests leave it unset.
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement JournalEntryQueryRq = xmldoc.CreateElement("JournalEntryQueryRq");
                qbXMLMsgsRq.AppendChild(JournalEntryQueryRq);

                JournalEntryQueryRq.AppendChild(MakeSimpleElem(xmldoc, "TxnID", TxnID));
                // IncludeRetElement limits the reply to TxnID and EditSequence, keeping it small.
                JournalEntryQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "TxnID"));
                JournalEntryQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "EditSequence"));

                string inString = xmldoc.OuterXml;
                string outString = QBConnection.ProcessRequest(inString);

                XmlDocument responseXmlDoc = new XmlDocument();
                responseXmlDoc.LoadXml(outString);
                XmlNodeList responseNodeList;
                responseNodeList = responseXmlDoc.GetElementsByTagName("JournalEntryQueryRs");
                if (responseNodeList.Count == 1)
                {
                    XmlNode responseNode = responseNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = responseNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // Every query status, success or not, is written to the application log.
                    Common.ApplicationLog(responseNode.Name + " - " + statusCode, statusMessage, statusSeverity);
                    // Codes of zero and above are accepted; a warning reply with no
                    // JournalEntryRet still ends with an empty string.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        XmlNodeList aList;
                        // The // XPath searches the whole reply, and the first match is returned
                        // at once.
                        aList = responseNode.SelectNodes("//JournalEntryRet");
                        for (int i = 0; i < aList.Count; i++)
                        {
                            XmlNode aNode = aList.Item(i);
                            strEditSequence = aNode.SelectSingleNode("./EditSequence").InnerText;
                            // SelectSingleNode returns null when EditSequence is missing, so the
                            // InnerText access would throw and be passed on.
                            return strEditSequence;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Rethrown so that UpdateJournalEntry's catch records the error.
                throw ex;
            }
            // Empty here tells UpdateJournalEntry the record was not found.
            return strEditSequence;
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// InnerText escapes characters such as &amp; and &lt; when the document is serialized, so
        /// account names and memos go into the request as plain text.
        /// </summary>
        XmlElement MakeSimpleElem(XmlDocument doc, String tagName, String tagVal)
        {
            XmlElement elem = doc.CreateElement(tagName);
            elem.InnerText = tagVal;
            return elem;
        }

        #endregion
    }
}
