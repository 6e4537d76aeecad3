/*
 * Builds qbXML deposit requests from sale rows, sends each through QBConnection.ProcessRequest and
 * reads the single DepositAddRs, DepositModRs or DepositQueryRs in the reply. The add and update
 * methods take the first row with a debit as the deposit-to account and turn each credit row that
 * has an account mapping into a line through AddDepositLine, which uses MakeSimpleElem for leaf
 * elements. When QuickBooks answers status 3140 with a missing-reference message, the method
 * creates the named customer, account, payment method or class and then calls itself again with
 * the same input, so the retry's outcome becomes the caller's outcome. On success the returned
 * TxnID is stored against the sale's transaction master id through UpdateSaleQBTxnID.
 * UpdateDeposit must first fetch the deposit's current EditSequence through
 * GetDepositEditSequence, and it stops with an empty result when none comes back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using QBSync.WebService;
using QBSync.Data;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Has no fields, and every method builds its own XmlDocument, so calls share no state through
    /// an instance and a new Deposits can be made for each use.
    /// </summary>
    public class Deposits
    {

        /// <summary>
        /// Adds one deposit for a list of rows that share the payer in pSales[0] and returns the
        /// new TxnID. It returns "" when the payer name is empty, when the reply lacks exactly one
        /// DepositAddRs, when the status is negative, or when a 3140 repair fails and no retry
        /// runs. pSales must hold at least one row, because pSales[0] supplies the payer, the date
        /// and the master id that is stored. Exceptions are passed on to the caller.
        /// </summary>
        public string AddDeposit(List<Sale> pSales, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // Stays empty unless a success reply or a successful retry sets it, so "" is the value
            // returned on every failure path.
            string TxnID = "";

            try
            {
                XmlDocument inputXMLDoc = new XmlDocument();
                // The declaration carries no encoding here, whereas GetDepositEditSequence passes
                // Common.XMLEncoding for its query.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // Only one DepositAddRq goes into this message set, so the reply is expected to
                // hold a single DepositAddRs, and the count check after sending relies on that.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement qbTxnAddRq = inputXMLDoc.CreateElement("DepositAddRq");
                qbXMLMsgsRq.AppendChild(qbTxnAddRq);
                XmlElement qbTxnAdd = inputXMLDoc.CreateElement("DepositAdd");
                qbTxnAddRq.AppendChild(qbTxnAdd);

                // The payer comes only from the first row and is used for every line, so rows for
                // other payers in the same list would still be credited to this name.
                string strPayerName = pSales[0].display_as;
                // An all-blank display name becomes empty after Trim, and the call then returns ""
                // before anything is sent to QuickBooks.
                strPayerName = Common.Truncate(strPayerName.Trim(), 41);
                if (string.IsNullOrEmpty(strPayerName))
                    return "";
                else
                    strPayerName = Common.Truncate(strPayerName, 41).Trim();
                // A null transaction_date falls back to now through a string round trip that is
                // formatted and parsed in the current culture. Only the date part reaches TxnDate,
                // because the yyyy-MM-dd format drops the time.
                DateTime transDate = Convert.ToDateTime(pSales[0].transaction_date == null ? DateTime.Now.ToString() : pSales[0].transaction_date);
                qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", transDate.ToString("yyyy-MM-dd")));

                
                // The first row with dr above zero supplies the account the money is deposited to
                // and the header memo. If no row has a debit, First throws and the exception
                // reaches the caller through the catch below.
                Sale objPrimary = (from a in pSales where a.dr > 0 select a).First();
                if (objPrimary != null)
                {
                    XmlElement qbTxnAddDepAcc = inputXMLDoc.CreateElement("DepositToAccountRef");
                    qbTxnAdd.AppendChild(qbTxnAddDepAcc);
                    // account_mapping is sent as the full account name, so a sub-account is given
                    // as its colon-joined path, for example Bank:Checking.
                    qbTxnAddDepAcc.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName",objPrimary.account_mapping));
                    if (!string.IsNullOrEmpty(objPrimary.memo_of_detail)) qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", objPrimary.memo_of_detail));
                }

                // Only rows with cr above zero become deposit lines. Debit rows and rows with a
                // zero credit add nothing here, and credit rows without an account mapping are
                // skipped silently, so the deposit can end up with fewer lines than pSales has
                // credit rows.
                foreach (Sale sale in pSales)
                {                    
                    if (sale.cr > 0)
                    {
                        string accountName = sale.account_mapping == null ? "" : sale.account_mapping;
                        string memo = string.IsNullOrEmpty(sale.memo_of_detail) ? "" : sale.memo_of_detail;
                        string checkNumber = string.IsNullOrEmpty(sale.other_reference_of_detail) ? "" : sale.other_reference_of_detail;
                        // The credit is sent as a positive line amount; AddDepositLine formats it
                        // with two decimals.
                        double amount = sale.cr;
                        // When GetPaymentMethod yields an empty string, the line carries no
                        // PaymentMethodRef; an empty class_name leaves out ClassRef in the same
                        // way.
                        string paymentMethod = Common.GetPaymentMethod(sale.payment_method);
                        string className = sale.class_name;
                        if (string.IsNullOrEmpty(accountName))
                        {
                            continue;
                        }
                        else
                        {
                            // No entity id is passed, so each line refers to the payer by
                            // FullName, and a payer QuickBooks does not know produces the
                            // DepositLineItem Entity message handled below.
                            qbTxnAdd.AppendChild(AddDepositLine(inputXMLDoc, "DepositLineAdd", "", strPayerName, accountName, memo, checkNumber, paymentMethod, amount, className));
                        }
                    }
                }

                string inputXML = inputXMLDoc.OuterXml;
                // The reply string is parsed as a whole document, so a response that is not
                // well-formed XML makes LoadXml throw, and the catch passes that exception on.
                string responseXML = QBConnection.ProcessRequest(inputXML);
                XmlDocument responseXMLDoc = new XmlDocument();
                responseXMLDoc.LoadXml(responseXML);
                XmlNodeList qbXMLMsgsRsNodeList = responseXMLDoc.GetElementsByTagName("DepositAddRs");
                // Any count other than exactly one DepositAddRs leaves TxnID empty and falls
                // through to the final return.
                if (qbXMLMsgsRsNodeList.Count == 1)
                {
                    XmlNode qbXMLMsgsRsNode = qbXMLMsgsRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = qbXMLMsgsRsNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    Common.ApplicationLog(statusMessage, qbXMLMsgsRsNode.Name + " - " + statusCode, statusSeverity);
                    // Negative status codes take no action, so the method returns "" with only the
                    // application log entry written just above.
                    if (Convert.ToInt32(statusCode) < 0)
                    {
                    }
                    else if (statusCode == "3140")
                    {
                        // Status 3140 is split by message text. A missing line entity is treated
                        // as a missing payer: the customer is built from pSales[0], and on success
                        // the whole deposit is rebuilt and sent again by the recursive call.
                        if (statusMessage.Contains("There is an invalid reference to QuickBooks DepositLineItem Entity"))
                        {
                            log.SyncDetail += Environment.NewLine + "Adding Customer... " + strPayerName;
                            Customers objCustomers = new Customers();
                            if (objCustomers.QBAddCustomer(pSales[0], "", bgWorker, log))
                            {
                                TxnID = AddDeposit(pSales, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                        {
                            // The referenced name is read as the text between the first pair of
                            // double quotes. A message of the form Account "Income:Gifts" does not
                            // exist splits into three pieces, and arrStr[1] is Income:Gifts. With
                            // fewer than two pieces nothing is added and no retry runs.
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                string accountName = arrStr[1];
                                string accountType = "";
                                // The account type for the new account comes from the first row
                                // whose account_mapping matches the quoted name exactly, and it is
                                // derived from that row's subtype, type and head.
                                Sale objAccType = (from a in pSales where a.account_mapping == accountName select a).First();
                                if (objAccType != null)
                                {
                                    accountType = Common.GetAccountType(objAccType.account_subtype, objAccType.account_type, objAccType.account_head);
                                }
                                // The full name is split into a leaf and a parent path.
                                // "Assets:Bank:Checking" gives strSubAcc "Checking" and
                                // strParentAcc "Assets:Bank", while "Checking" alone keeps itself
                                // as the leaf with an empty parent.
                                string strSubAcc = accountName;
                                string[] arrSubAcc = accountName.Split(':');
                                if (arrSubAcc.Count() > 1) strSubAcc = arrSubAcc[arrSubAcc.Length - 1];
                                string strParentAcc = "";
                                for (int i = 0; i < arrSubAcc.Length - 1; i++)
                                {
                                    if (string.IsNullOrEmpty(strParentAcc)) strParentAcc = arrSubAcc[i];
                                    else
                                        strParentAcc = strParentAcc + ":" + arrSubAcc[i];
                                }
                                Accounts acc = new Accounts();
                                // The deposit is retried only when AddAccount reports success;
                                // otherwise TxnID stays "".
                                if (acc.AddAccount(strSubAcc, strParentAcc, accountType, bgWorker, log)) TxnID = AddDeposit(pSales, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks PaymentMethod"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                string itemName = arrStr[1];
                                General objGeneral = new General();
                                // The quoted payment method name is created as it stands; the
                                // deposit is retried only when AddPaymentMethod returns true.
                                if (objGeneral.AddPaymentMethod(itemName)) TxnID = AddDeposit(pSales, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {

                                string className = arrStr[1];
                                General objGeneral = new General();
                                log.SyncDetail += Environment.NewLine + "Adding Class... " + className;
                                // The class path is split the same way as an account path:
                                // "Programs:Youth" gives the leaf "Youth" under the parent
                                // "Programs".
                                string strSubClass = className, strParentClass = "";
                                string[] arrSubAcc = className.Split(':');
                                if (arrSubAcc.Count() > 1) strSubClass = arrSubAcc[arrSubAcc.Length - 1];
                                for (int i = 0; i < arrSubAcc.Length - 1; i++)
                                {
                                    if (string.IsNullOrEmpty(strParentClass)) strParentClass = arrSubAcc[i];
                                    else
                                        strParentClass = strParentClass + ":" + arrSubAcc[i];
                                }
                                if (objGeneral.AddClass(strSubClass, strParentClass))
                                {
                                    log.SyncDetail += Environment.NewLine + "Class added Successfully";
                                    TxnID = AddDeposit(pSales, bgWorker, log);
                                }
                                else
                                {
                                    log.SyncDetail += Environment.NewLine + "Error: Adding in Class";
                                    // A failed class creation is reported to the worker with
                                    // progress 0, and the method returns "" without retrying.
                                    bgWorker.ReportProgress(0, "Error: Adding in Class... " + className);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every other non-negative status, including 0 and codes other than 3140,
                        // is read as a success. The "//" path searches the whole response document
                        // rather than only this node, and the loop returns on the first
                        // DepositRet, so any further ones are ignored.
                        XmlNodeList nodes = qbXMLMsgsRsNode.SelectNodes("//DepositRet");
                        for (int ctr = 0; ctr < nodes.Count; ctr++)
                        {
                            XmlNode node = nodes.Item(ctr);
                            TxnID = node.SelectSingleNode("./TxnID").InnerText;
                            //Save QB TXN ID in Local DB
                            BradavoCustom objBradavoCustom = new BradavoCustom();
                            // Only the first row's transaction_master_id is stored with the new
                            // TxnID, together with the status message from the reply.
                            objBradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pSales[0].transaction_master_id, TxnID, statusMessage);
                            return TxnID;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Rethrowing leaves error handling to the caller; this method writes no log entry
                // of its own for exceptions.
                throw ex;
            }
            return TxnID;
        }

        /// <summary>
        /// Adds one deposit for a table of rows in which each credit row carries its own payer and
        /// possibly its own QuickBooks customer id. It returns true only after a status-0 reply or
        /// a successful retry. The outcome is written to log (status code, description, QBId,
        /// RefNumber), and exceptions are caught and recorded rather than thrown. The log object is
        /// shared with recursive retries, so the last call to write a field decides what the caller
        /// sees.
        /// </summary>
        public bool AddBatchDeposit(dsQBSync.tmpDepositDataTable dtDeposit, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // One Customers instance serves both the per-line customer id checks and any customer
            // creation needed after a 3140 reply.
            Customers objCustomers = new Customers();
            bool result=false;
            
            try
            {
                XmlDocument inputXMLDoc = new XmlDocument();
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement qbTxnAddRq = inputXMLDoc.CreateElement("DepositAddRq");
                qbXMLMsgsRq.AppendChild(qbTxnAddRq);
                XmlElement qbTxnAdd = inputXMLDoc.CreateElement("DepositAdd");
                qbTxnAddRq.AppendChild(qbTxnAdd);

                // The same date fallback as AddDeposit applies, taken from the first table row.
                DateTime transDate = Convert.ToDateTime(dtDeposit[0].transaction_date == null ? DateTime.Now.ToString() : dtDeposit[0].transaction_date);
                qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", transDate.ToString("yyyy-MM-dd")));

                // As in AddDeposit, the first debit row sets the deposit-to account and header
                // memo; a table with no debit row makes First throw, and the catch below records
                // that as an unknown failure.
                dsQBSync.tmpDepositRow objPrimary = (from a in dtDeposit where a.dr > 0 select a).First();
                if (objPrimary != null)
                {
                    XmlElement qbTxnAddDepAcc = inputXMLDoc.CreateElement("DepositToAccountRef");
                    qbTxnAdd.AppendChild(qbTxnAddDepAcc);
                    qbTxnAddDepAcc.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", objPrimary.account_mapping));
                    if (!string.IsNullOrEmpty(objPrimary.memo_of_detail)) qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", objPrimary.memo_of_detail));
                }

                foreach (dsQBSync.tmpDepositRow sale in dtDeposit)
                {
                    if (sale.cr > 0)
                    {
                        // A stored customer id is used as the line's ListID only if
                        // GetCustomerEditSequence returns a non-empty value for it. Otherwise the
                        // id is cleared and the line falls back to the payer's FullName. This
                        // costs one extra QuickBooks query for each credit row that has an id.
                        string customerId = sale.Isqb_customer_idNull() ? "" : sale.qb_customer_id;
                        if (!string.IsNullOrEmpty(customerId))
                        {
                            string CustomerEditSequence = objCustomers.GetCustomerEditSequence(customerId);
                            if (string.IsNullOrEmpty(CustomerEditSequence)) customerId = "";
                        }
                        string payerName = sale.display_as;
                        // No empty-name check applies here: a blank display_as gives an empty
                        // name, and AddDepositLine then leaves out EntityRef for that line instead
                        // of ending the call.
                        payerName = Common.Truncate(payerName.Trim(), 41);
                        string accountName = sale.account_mapping == null ? "" : sale.account_mapping;
                        string memo = string.IsNullOrEmpty(sale.memo_of_detail) ? "" : sale.memo_of_detail;
                        string checkNumber = string.IsNullOrEmpty(sale.other_reference_of_detail) ? "" : sale.other_reference_of_detail;
                        double amount = sale.cr;
                        string paymentMethod = Common.GetPaymentMethod(sale.payment_method);
                        string className = sale.class_name;
                        if (string.IsNullOrEmpty(accountName))
                        {
                            continue;
                        }
                        else
                        {
                            // Passing customerId lets AddDepositLine reference the payer by ListID
                            // when one survived the check above, and by name otherwise.
                            qbTxnAdd.AppendChild(AddDepositLine(inputXMLDoc, "DepositLineAdd", customerId, payerName, accountName, memo, checkNumber, paymentMethod, amount, className));
                        }
                    }
                }
                
                string inputXML = inputXMLDoc.OuterXml;
                string responseXML = QBConnection.ProcessRequest(inputXML);
                XmlDocument responseXMLDoc = new XmlDocument();
                responseXMLDoc.LoadXml(responseXML);
                XmlNodeList qbXMLMsgsRsNodeList = responseXMLDoc.GetElementsByTagName("DepositAddRs");
                if (qbXMLMsgsRsNodeList.Count == 1)
                {
                    XmlNode qbXMLMsgsRsNode = qbXMLMsgsRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = qbXMLMsgsRsNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // A negative status leaves result false and the log untouched apart from what
                    // earlier steps wrote.
                    if (Convert.ToInt32(statusCode) < 0)
                    {
                    }
                    else if (statusCode == "3140")
                    {
                        // Every 3140 reply first marks the log Failed with the QuickBooks message;
                        // a retry that later succeeds overwrites these fields with Success through
                        // the same log object.
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;
                        if (statusMessage.Contains("There is an invalid reference to QuickBooks DepositLineItem Entity"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                // The missing payer's name is taken from the quoted text of the
                                // message, so the customer to create is the one QuickBooks
                                // reported, not necessarily the first row's payer.
                                string customerName = arrStr[1];
                                log.SyncDetail += Environment.NewLine + "Adding Customer... " + customerName;
                                // The credit row whose display_as, trimmed and cut as its line
                                // sent it, equals the quoted name provides the contact and
                                // customer ids for creating the customer.
                                dsQBSync.tmpDepositRow customer = (from a in dtDeposit where a.cr > 0 && Common.Truncate(a.display_as.Trim(), 41) == customerName select a).First();
                                // This QBAddCustomer form returns the new customer's list id; an
                                // empty id means creation failed and no retry runs.
                                string listId = objCustomers.QBAddCustomer(customerName, customer.contact_id, customer.customer_id, bgWorker, log);
                                if(!string.IsNullOrEmpty(listId))
                                {
                                    result = AddBatchDeposit(dtDeposit, bgWorker, log);
                                }
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                string accountName = arrStr[1];
                                string accountType = "";
                                // The account type for creation comes from the first row mapped to
                                // the quoted account name, as in AddDeposit.
                                dsQBSync.tmpDepositRow objAccType = (from a in dtDeposit where a.account_mapping == accountName select a).First();
                                if (objAccType != null)
                                {
                                    accountType = Common.GetAccountType(objAccType.account_subtype, objAccType.account_type, objAccType.account_head);
                                }
                                // "Assets:Bank:Checking" splits into leaf "Checking" and parent
                                // "Assets:Bank"; a name with no colon has an empty parent.
                                string strSubAcc = accountName;
                                string[] arrSubAcc = accountName.Split(':');
                                if (arrSubAcc.Count() > 1) strSubAcc = arrSubAcc[arrSubAcc.Length - 1];
                                string strParentAcc = "";
                                for (int i = 0; i < arrSubAcc.Length - 1; i++)
                                {
                                    if (string.IsNullOrEmpty(strParentAcc)) strParentAcc = arrSubAcc[i];
                                    else
                                        strParentAcc = strParentAcc + ":" + arrSubAcc[i];
                                }
                                log.SyncDetail += Environment.NewLine + "Adding DepositToAccount... " + accountName;
                                Accounts acc = new Accounts();
                                // The whole batch is rebuilt and resent only when AddAccount
                                // succeeds, and result takes the retry's value.
                                if (acc.AddAccount(strSubAcc, strParentAcc, accountType, bgWorker, log)) result = AddBatchDeposit(dtDeposit, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks PaymentMethod"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                string itemName = arrStr[1];
                                log.SyncDetail += Environment.NewLine + "Adding PaymentMethod... " + itemName;
                                General objGeneral = new General();
                                // Success is logged before the retry, so the sync detail shows the
                                // creation even if the retried deposit then fails.
                                if (objGeneral.AddPaymentMethod(itemName))
                                {
                                    log.SyncDetail += Environment.NewLine + "PaymentMethod added Successfully";
                                    result = AddBatchDeposit(dtDeposit, bgWorker, log);
                                }
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class") || statusMessage.Contains("There is an invalid reference to QuickBooks DepositLineItem Class"))
                        {
                            // This branch also accepts the DepositLineItem Class wording of the
                            // message, which the single-sale methods do not check for.
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                string className = arrStr[1];
                                General objGeneral = new General();
                                log.SyncDetail += Environment.NewLine + "Adding Class... " + className;
                                string strSubClass = className, strParentClass = "";
                                // The class path is split into leaf and parent as with accounts:
                                // "Programs:Youth:Camp" gives leaf "Camp" under "Programs:Youth".
                                string[] arrSubAcc = className.Split(':');
                                if (arrSubAcc.Count() > 1) strSubClass = arrSubAcc[arrSubAcc.Length - 1];
                                for (int i = 0; i < arrSubAcc.Length - 1; i++)
                                {
                                    if (string.IsNullOrEmpty(strParentClass)) strParentClass = arrSubAcc[i];
                                    else
                                        strParentClass = strParentClass + ":" + arrSubAcc[i];
                                }
                                if (objGeneral.AddClass(strSubClass, strParentClass))
                                {
                                    log.SyncDetail += Environment.NewLine + "Class added Successfully";
                                    result = AddBatchDeposit(dtDeposit, bgWorker, log);
                                }
                                else
                                {
                                    log.SyncDetail += Environment.NewLine + "Error: Adding in Class";
                                    // A failed class creation is reported to the worker and leaves
                                    // result false, with the log already marked Failed above.
                                    bgWorker.ReportProgress(0, "Error: Adding in Class... " + className);
                                }
                            }
                        }
                    }
                    else if (Convert.ToInt32(statusCode) == 0)
                    {                        
                        // Only status exactly 0 counts as success here. The "//" path searches the
                        // whole response, and the method returns after the first DepositRet.
                        XmlNodeList nodes = qbXMLMsgsRsNode.SelectNodes("//DepositRet");
                        for (int ctr = 0; ctr < nodes.Count; ctr++)
                        {
                            XmlNode node = nodes.Item(ctr);
                            string transSaleID = node.SelectSingleNode("./TxnID").InnerText;
                            //Save QB TXN ID in Local DB
                            BradavoCustom objBradavoCustom = new BradavoCustom();
                            // Every distinct transaction master in the table is linked to the one
                            // deposit TxnID. Rows with master ids 5, 5 and 7 give two updates, one
                            // for 5 and one for 7.
                            List<int> iSales = (from w in dtDeposit select w.transaction_master_id).Distinct().ToList();
                            foreach (int iSale in iSales)
                            {
                                objBradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, iSale, transSaleID, statusMessage);
                            }
                            // RefNumber is optional in the reply, so QBRefNumber is set only when
                            // the element exists.
                            if (node.SelectSingleNode("./RefNumber") != null)
                            {
                                log.QBRefNumber = node.SelectSingleNode("./RefNumber").InnerText;
                            }
                            log.StatusDesc = "Deposit Entry Added";
                            log.SyncDetail += Environment.NewLine + "Deposit Entry added Successfully";
                            bgWorker.ReportProgress(0, "Deposit Entry added Successfully");
                            log.QBId = transSaleID;
                            // IsEdit false marks this log entry as an add rather than a
                            // modification.
                            log.IsEdit = false;
                            log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                            result = true;
                            return result;
                        }
                    }
                    else
                    {
                        // Positive codes other than 3140 reach this branch. The message is logged
                        // and reported, and false is returned without changing the log status
                        // fields.
                        log.SyncDetail += Environment.NewLine + statusMessage;
                        bgWorker.ReportProgress(0, statusMessage);
                        return false;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception, including a failed parse of the reply or a First call with no
                // match, is reported to the worker in two messages, written to the application log
                // with its stack trace, and recorded on log as UnkownFailed. The method then
                // returns whatever result holds, which is false unless a retry had already set it.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, Ex.Message);
                Common.ApplicationLog(Ex.Message, Ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = Ex.Message;
                log.SyncDetail += Environment.NewLine + Ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Modifies the deposit whose TxnID is stored in pSales[0].qb_txn_id and returns the TxnID
        /// from the reply. It follows AddDeposit step for step, but sends DepositModRq with the
        /// current EditSequence, builds DepositLineMod lines, and retries itself after a 3140
        /// repair. Each retry reruns the whole method, so a fresh EditSequence is fetched before
        /// resending. Exceptions are passed on to the caller.
        /// </summary>
        public string UpdateDeposit(List<Sale> pSales, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            string TxnID = "";

            try
            {
                // A row with no stored QuickBooks TxnID has no deposit to modify, so the call
                // returns "" without contacting QuickBooks.
                if (string.IsNullOrEmpty(pSales[0].qb_txn_id)) return ""; ;
                // This adds a query round trip before the modification. An empty result, for
                // example when no DepositRet comes back, ends the call with "".
                string EditSequence = GetDepositEditSequence(pSales[0].qb_txn_id);
                if (string.IsNullOrEmpty(EditSequence)) return "";
                XmlDocument inputXMLDoc = new XmlDocument();
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement qbTxnAddRq = inputXMLDoc.CreateElement("DepositModRq");
                qbXMLMsgsRq.AppendChild(qbTxnAddRq);
                XmlElement qbTxnAdd = inputXMLDoc.CreateElement("DepositMod");
                qbTxnAddRq.AppendChild(qbTxnAdd);

                // The payer handling matches AddDeposit: the name comes from the first row, is
                // trimmed and cut, and a blank result ends the call before anything is sent.
                string strPayerName = pSales[0].display_as;
                strPayerName = Common.Truncate(strPayerName.Trim(), 41);
                if (string.IsNullOrEmpty(strPayerName))
                    return "";
                else
                    strPayerName = Common.Truncate(strPayerName, 41).Trim();
                // TxnID and EditSequence identify the deposit and the revision being replaced;
                // they are appended ahead of the date and the other fields.
                qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnID", pSales[0].qb_txn_id));
                qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "EditSequence", EditSequence));
                DateTime transDate = Convert.ToDateTime(pSales[0].transaction_date == null ? DateTime.Now.ToString() : pSales[0].transaction_date);
                qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnDate", transDate.ToString("yyyy-MM-dd")));


                // The deposit-to account and header memo are taken again from the first debit row,
                // and First throws if no row has a debit.
                Sale objPrimary = (from a in pSales where a.dr > 0 select a).First();
                if (objPrimary != null)
                {
                    XmlElement qbTxnAddDepAcc = inputXMLDoc.CreateElement("DepositToAccountRef");
                    qbTxnAdd.AppendChild(qbTxnAddDepAcc);
                    qbTxnAddDepAcc.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", objPrimary.account_mapping));
                    if (!string.IsNullOrEmpty(objPrimary.memo_of_detail)) qbTxnAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Memo", objPrimary.memo_of_detail));
                }

                // Only credit rows with an account mapping are turned into lines, exactly as in
                // AddDeposit, so the modified deposit's lines are rebuilt from the current rows.
                foreach (Sale sale in pSales)
                {
                    if (sale.cr > 0)
                    {
                        string accountName = sale.account_mapping == null ? "" : sale.account_mapping;
                        string memo = string.IsNullOrEmpty(sale.memo_of_detail) ? "" : sale.memo_of_detail;
                        string checkNumber = string.IsNullOrEmpty(sale.other_reference_of_detail) ? "" : sale.other_reference_of_detail;
                        double amount = sale.cr;
                        string paymentMethod = Common.GetPaymentMethod(sale.payment_method);
                        string className = sale.class_name;
                        if (string.IsNullOrEmpty(accountName))
                        {
                            continue;
                        }
                        else
                        {
                            // Each line is built as DepositLineMod, which makes AddDepositLine add
                            // the TxnLineID element, and refers to the payer by name only.
                            qbTxnAdd.AppendChild(AddDepositLine(inputXMLDoc, "DepositLineMod", "", strPayerName, accountName, memo, checkNumber, paymentMethod, amount, className));
                        }
                    }
                }

                string inputXML = inputXMLDoc.OuterXml;
                string responseXML = QBConnection.ProcessRequest(inputXML);
                XmlDocument responseXMLDoc = new XmlDocument();
                responseXMLDoc.LoadXml(responseXML);
                // The reply to a modification is read from DepositModRs instead of DepositAddRs;
                // the status handling below mirrors AddDeposit.
                XmlNodeList qbXMLMsgsRsNodeList = responseXMLDoc.GetElementsByTagName("DepositModRs");
                if (qbXMLMsgsRsNodeList.Count == 1)
                {
                    XmlNode qbXMLMsgsRsNode = qbXMLMsgsRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = qbXMLMsgsRsNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    Common.ApplicationLog(statusMessage, qbXMLMsgsRsNode.Name + " - " + statusCode, statusSeverity);
                    // Negative codes take no action and leave TxnID empty.
                    if (Convert.ToInt32(statusCode) < 0)
                    {
                    }
                    else if (statusCode == "3140")
                    {
                        // After a missing payer is created from pSales[0], the whole update is
                        // rerun, including a new EditSequence query.
                        if (statusMessage.Contains("There is an invalid reference to QuickBooks DepositLineItem Entity"))
                        {
                            log.SyncDetail += Environment.NewLine + "Adding Customer... " + strPayerName;
                            Customers objCustomers = new Customers();
                            if (objCustomers.QBAddCustomer(pSales[0], "", bgWorker, log))
                            {
                                TxnID = UpdateDeposit(pSales, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks Account"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            // arrStr[1] is the text inside the first pair of double quotes in the
                            // message; fewer than two pieces means no name could be read and no
                            // retry runs.
                            if (arrStr.Count() > 1)
                            {
                                string accountName = arrStr[1];
                                string accountType = "";
                                Sale objAccType = (from a in pSales where a.account_mapping == accountName select a).First();
                                if (objAccType != null)
                                {
                                    accountType = Common.GetAccountType(objAccType.account_subtype, objAccType.account_type, objAccType.account_head);
                                }
                                string strSubAcc = accountName;
                                string[] arrSubAcc = accountName.Split(':');
                                // "Income:Gifts" splits into leaf "Gifts" under parent "Income"
                                // before AddAccount is called.
                                if (arrSubAcc.Count() > 1) strSubAcc = arrSubAcc[arrSubAcc.Length - 1];
                                string strParentAcc = "";
                                for (int i = 0; i < arrSubAcc.Length - 1; i++)
                                {
                                    if (string.IsNullOrEmpty(strParentAcc)) strParentAcc = arrSubAcc[i];
                                    else
                                        strParentAcc = strParentAcc + ":" + arrSubAcc[i];
                                }
                                Accounts acc = new Accounts();
                                if (acc.AddAccount(strSubAcc, strParentAcc, accountType, bgWorker, log)) TxnID = UpdateDeposit(pSales, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks PaymentMethod"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {
                                string itemName = arrStr[1];
                                General objGeneral = new General();
                                // The update is retried only when the payment method was created.
                                if (objGeneral.AddPaymentMethod(itemName)) TxnID = UpdateDeposit(pSales, bgWorker, log);
                            }
                        }
                        else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class"))
                        {
                            string[] arrStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrStr.Count() > 1)
                            {

                                string className = arrStr[1];
                                General objGeneral = new General();
                                log.SyncDetail += Environment.NewLine + "Adding Class... " + className;
                                string strSubClass = className, strParentClass = "";
                                // The class path is split into leaf and parent exactly as in the
                                // account branch above.
                                string[] arrSubAcc = className.Split(':');
                                if (arrSubAcc.Count() > 1) strSubClass = arrSubAcc[arrSubAcc.Length - 1];
                                for (int i = 0; i < arrSubAcc.Length - 1; i++)
                                {
                                    if (string.IsNullOrEmpty(strParentClass)) strParentClass = arrSubAcc[i];
                                    else
                                        strParentClass = strParentClass + ":" + arrSubAcc[i];
                                }
                                if (objGeneral.AddClass(strSubClass, strParentClass))
                                {
                                    log.SyncDetail += Environment.NewLine + "Class added Successfully";
                                    TxnID = UpdateDeposit(pSales, bgWorker, log);
                                }
                                else
                                {
                                    log.SyncDetail += Environment.NewLine + "Error: Adding in Class";
                                    bgWorker.ReportProgress(0, "Error: Adding in Class... " + className);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other non-negative codes are treated as success; "//" searches the whole
                        // reply, and only the first DepositRet is used.
                        XmlNodeList nodes = qbXMLMsgsRsNode.SelectNodes("//DepositRet");
                        for (int ctr = 0; ctr < nodes.Count; ctr++)
                        {
                            XmlNode node = nodes.Item(ctr);
                            TxnID = node.SelectSingleNode("./TxnID").InnerText;
                            //Save QB TXN ID in Local DB
                            BradavoCustom objBradavoCustom = new BradavoCustom();
                            // The TxnID from the reply is stored again against the first row's
                            // master id, along with the status message.
                            objBradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pSales[0].transaction_master_id, TxnID, statusMessage);
                            return TxnID;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return TxnID;
        }

        /// <summary>
        /// Builds one deposit line element named by pLineType for the caller to append to its
        /// DepositAdd or DepositMod. Children are written in a fixed order: TxnLineID for mod lines
        /// only, EntityRef, AccountRef, Memo, CheckNumber, PaymentMethodRef, ClassRef and Amount.
        /// Optional parts are left out when their argument is null or empty.
        /// </summary>
        public XmlElement AddDepositLine(XmlDocument doc, string pLineType, string pEntityId, string pEntityName, string pAccount, string pMemo, string pCheckNumber, string pPaymentMethod, double pAmount, string pClassName)
        {
            XmlElement qbDepositLine = doc.CreateElement(pLineType);

            if (pLineType == "DepositLineMod")
            {
                // Each DepositLineMod line gets the fixed TxnLineID -1; add lines carry no
                // TxnLineID at all.
                qbDepositLine.AppendChild(MakeSimpleElem(doc, "TxnLineID", "-1"));
            }

            // With an empty entity name no EntityRef is written, even when pEntityId is set.
            if (!string.IsNullOrEmpty(pEntityName))
            {
                XmlElement qbEntity = doc.CreateElement("EntityRef");
                qbDepositLine.AppendChild(qbEntity);
                // Only one form of reference is written: the ListID when an id is given, otherwise
                // the FullName.
                if (!string.IsNullOrEmpty(pEntityId)) qbEntity.AppendChild(MakeSimpleElem(doc, "ListID", pEntityId)); else qbEntity.AppendChild(MakeSimpleElem(doc, "FullName", pEntityName));
            }

            XmlElement qbAccount = doc.CreateElement("AccountRef");
            qbDepositLine.AppendChild(qbAccount);
            // AccountRef is always written, so callers skip rows without an account mapping rather
            // than passing an empty name.
            qbAccount.AppendChild(MakeSimpleElem(doc, "FullName", pAccount));

            if (!string.IsNullOrEmpty(pMemo)) qbDepositLine.AppendChild(MakeSimpleElem(doc, "Memo", pMemo));

            if (!string.IsNullOrEmpty(pCheckNumber)) qbDepositLine.AppendChild(MakeSimpleElem(doc, "CheckNumber", pCheckNumber));
            
            if (!string.IsNullOrEmpty(pPaymentMethod))
            {
                XmlElement qbPayMethodRef = doc.CreateElement("PaymentMethodRef");
                qbDepositLine.AppendChild(qbPayMethodRef);
                qbPayMethodRef.AppendChild(MakeSimpleElem(doc, "FullName", pPaymentMethod));
            }

            if (!string.IsNullOrEmpty(pClassName))
            {
                XmlElement qbClassRef = doc.CreateElement("ClassRef");
                qbDepositLine.AppendChild(qbClassRef);
                qbClassRef.AppendChild(MakeSimpleElem(doc, "FullName", pClassName));
            }

            // The invariant culture keeps a dot as the decimal mark on any machine, and the
            // pattern writes no grouping separator. 1234.5 becomes "1234.50" and 0.456 becomes
            // "0.46".
            qbDepositLine.AppendChild(MakeSimpleElem(doc, "Amount", pAmount.ToString("###0.00", CultureInfo.InvariantCulture)));

            return qbDepositLine;
        }

        /// <summary>
        /// Queries QuickBooks for the deposit with the given TxnID and returns its current
        /// EditSequence, which UpdateDeposit needs before it can send a modification. It returns ""
        /// when the reply lacks exactly one DepositQueryRs, when the status is negative, or when no
        /// DepositRet comes back. Exceptions are passed on to the caller.
        /// </summary>
        public string GetDepositEditSequence(string TxnID)
        {
            string EditSequence = "";
            try
            {
                XmlDocument inputXMLDoc = new XmlDocument();
                // Unlike the add and modify builders, this declaration carries Common.XMLEncoding.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement qbTxnQryRq = inputXMLDoc.CreateElement("DepositQueryRq");
                qbXMLMsgsRq.AppendChild(qbTxnQryRq);
                qbTxnQryRq.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnID", TxnID));
                // The two IncludeRetElement entries limit the returned DepositRet to TxnID and
                // EditSequence, which keeps the reply small.
                qbTxnQryRq.AppendChild(MakeSimpleElem(inputXMLDoc, "IncludeRetElement", "TxnID"));
                qbTxnQryRq.AppendChild(MakeSimpleElem(inputXMLDoc, "IncludeRetElement", "EditSequence"));
                string inputXML = inputXMLDoc.OuterXml;
                string responseXML = QBConnection.ProcessRequest(inputXML);
                XmlDocument responseXMLDoc = new XmlDocument();
                responseXMLDoc.LoadXml(responseXML);
                XmlNodeList qbXMLMsgsRsNodeList = responseXMLDoc.GetElementsByTagName("DepositQueryRs");
                if (qbXMLMsgsRsNodeList.Count == 1)
                {
                    XmlNode qbXMLMsgsRsNode = qbXMLMsgsRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = qbXMLMsgsRsNode.Attributes;
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;
                    // The arguments here put the response name and code first and the message
                    // second, the reverse order of the calls in the add and modify methods.
                    Common.ApplicationLog(qbXMLMsgsRsNode.Name + " - " + statusCode, statusMessage, statusSeverity);
                    if (Convert.ToInt32(statusCode) < 0)
                    {
                    }
                    else
                    {
                        // Any non-negative status is read for a DepositRet. "//" searches the
                        // whole response, and the first match's EditSequence is returned at once.
                        XmlNodeList nodes = qbXMLMsgsRsNode.SelectNodes("//DepositRet");
                        for (int ctr = 0; ctr < nodes.Count; ctr++)
                        {
                            XmlNode node = nodes.Item(ctr);
                            EditSequence = node.SelectSingleNode("./EditSequence").InnerText;
                            return EditSequence;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return EditSequence;
        }

        /// <summary>
        /// Creates a leaf element whose text is set through InnerText, so characters such as &amp;
        /// and &lt; are escaped when the document is written, for example "A &amp; B" becomes "A
        /// &amp;amp; B".
        /// </summary>
        private System.Xml.XmlElement MakeSimpleElem(System.Xml.XmlDocument doc, string tagName, string tagVal)
        {
            System.Xml.XmlElement elem = doc.CreateElement(tagName);
            elem.InnerText = tagVal;
            return elem;
        }
    }
}
