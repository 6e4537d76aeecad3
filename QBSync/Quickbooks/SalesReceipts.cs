/*
 * Builds qbXML requests that create, modify and look up sales receipts, sends each one through
 * QBConnection.ProcessRequest, and reads the single response element that comes back. A sale
 * arrives as a list of Sale rows. The first row supplies every header field, the first row with a
 * positive dr names the deposit account, and each row with a positive cr and a non-empty account
 * name becomes a receipt line built by AddSalesReceiptLine. UpdateSalesReceipt must first fetch
 * the current edit sequence through GetSalesReceiptEditSequence. When the server reports an
 * invalid reference, the add and update methods create the missing record through helper classes
 * and then call themselves again with the same rows. Outcomes are written into the caller's
 * MdlTransactionLog and reported through the BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using QBSync.WebService;
using System.Xml;
using System.Xml.Serialization;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// The class declares no fields. Each call builds its own documents and helper objects, so an
    /// instance carries nothing from one call to the next.
    /// </summary>
    public class SalesReceipts
    {
        /// <summary>
        /// Returns true only when a response has status code 0 with a SalesReceiptRet, either here
        /// or in a nested retry after a missing reference was created. pSales must hold at least
        /// one row because pSales[0] is read for every header field; an empty list throws inside
        /// the try and is logged as an unknown failure. The log is filled in place, and nested
        /// retries write to the same object.
        /// </summary>
        public bool AddSalesReceipt(List<Sale> pSales, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // This one Customers instance serves two steps: the ListID check before sending, and
            // customer creation in the invalid-reference branch.
            Customers clsCustomer = new Customers();
            // Stays false on every failure path. It becomes true only on a code 0 response or when
            // a nested retry returns true.
            bool IsRecordAdded = false;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // The declaration carries no encoding, unlike GetSalesReceiptEditSequence, which
                // passes Common.XMLEncoding.
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", null, null));
                // The qbxml processing instruction takes its version from Common.QuickBookVersion.
                // The tree built below is QBXML > QBXMLMsgsRq > SalesReceiptAddRq >
                // SalesReceiptAdd.
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // The batch holds a single request, so the outcome is read from the status
                // attributes of the one SalesReceiptAddRs in the reply.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement salesReceiptAddRq = xmldoc.CreateElement("SalesReceiptAddRq");
                qbXMLMsgsRq.AppendChild(salesReceiptAddRq);
                XmlElement salesReceiptAdd = xmldoc.CreateElement("SalesReceiptAdd");
                salesReceiptAddRq.AppendChild(salesReceiptAdd);

                // display_as is trimmed before Common.Truncate limits it to 41. A name made only
                // of spaces therefore becomes empty and is rejected below. A null display_as
                // throws at Trim and ends in the catch block.
                string custFullName = pSales[0].display_as;
                custFullName = Common.Truncate(custFullName.Trim(), 41);
                // Rejecting here stops before any request is sent. The log gets Failed, and the
                // same text goes to StatusDesc, SyncDetail and the progress report.
                if (string.IsNullOrEmpty(custFullName))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Customer Name is empty";
                    log.SyncDetail += Environment.NewLine + "Customer Name is empty";
                    bgWorker.ReportProgress(0, "Customer Name is empty");
                    return IsRecordAdded;
                }

                // Header children are appended in a fixed sequence: CustomerRef, ClassRef,
                // TxnDate, RefNumber, BillAddress, ShipAddress, CheckNumber, PaymentMethodRef,
                // DepositToAccountRef, then the lines. qbXML reads child elements in order, so a
                // new element must go in its proper place.
                XmlElement customerRef = xmldoc.CreateElement("CustomerRef");
                salesReceiptAdd.AppendChild(customerRef);
                // A stored customer id is sent as ListID only when GetCustomerEditSequence returns
                // a non-empty value for it. Otherwise the trimmed display name is sent as
                // FullName, and a name with no match leads to the invalid-customer branch below.
                if (!string.IsNullOrEmpty(pSales[0].qb_customer_id))
                {
                    string customerEditSequence = clsCustomer.GetCustomerEditSequence(pSales[0].qb_customer_id);
                    if (!string.IsNullOrEmpty(customerEditSequence))
                        customerRef.AppendChild(MakeSimpleElem(xmldoc, "ListID", pSales[0].qb_customer_id));
                    else
                        customerRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", custFullName));
                }
                else
                    customerRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", custFullName));

                // ClassRef is left out entirely when class_name is null or empty.
                string classRef = pSales[0].class_name;
                if (!string.IsNullOrEmpty(classRef))
                {
                    XmlElement classRefElem = xmldoc.CreateElement("ClassRef");
                    salesReceiptAdd.AppendChild(classRefElem);
                    classRefElem.AppendChild(MakeSimpleElem(xmldoc, "FullName", classRef));
                }

                // TryParse always writes its out value, so the DateTime.Now assigned here is
                // overwritten. A failed parse leaves DateTime.MinValue, and the next line turns
                // that back into the current time. For example, "abc" gives MinValue, which
                // becomes now.
                DateTime dteTxnDate = DateTime.Now;
                DateTime.TryParse(pSales[0].transaction_date, out dteTxnDate);
                if (dteTxnDate.Equals(DateTime.MinValue)) dteTxnDate = DateTime.Now;
                // Only the date part goes into TxnDate, in yyyy-MM-dd form; any time of day in
                // transaction_date is dropped.
                salesReceiptAdd.AppendChild(MakeSimpleElem(xmldoc, "TxnDate", dteTxnDate.ToString("yyyy-MM-dd")));
                // reference_number is turned into text and limited to 11 by Common.Truncate before
                // it goes out as RefNumber.
                string refNumber = Common.Truncate(pSales[0].reference_number.ToString(), 11);
                salesReceiptAdd.AppendChild(MakeSimpleElem(xmldoc, "RefNumber", refNumber));


                // BillAddress and ShipAddress are filled from the same first-row fields with the
                // same limits. Each child is added only when its source is non-empty, so either
                // element may be sent with no children.
                XmlElement billAddress = xmldoc.CreateElement("BillAddress");
                salesReceiptAdd.AppendChild(billAddress);
                if (!string.IsNullOrEmpty(pSales[0].address1))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(pSales[0].address1, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].address2))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pSales[0].address2, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].city))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pSales[0].city, 31)));
                }
                if (!string.IsNullOrEmpty(pSales[0].state))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pSales[0].state, 21)));
                }
                if (!string.IsNullOrEmpty(pSales[0].zipcode))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pSales[0].zipcode, 13)));
                }

                XmlElement shippingAddress = xmldoc.CreateElement("ShipAddress");
                salesReceiptAdd.AppendChild(shippingAddress);
                if (!string.IsNullOrEmpty(pSales[0].address1))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(pSales[0].address1, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].address2))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pSales[0].address2, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].city))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pSales[0].city, 31)));
                }
                if (!string.IsNullOrEmpty(pSales[0].state))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pSales[0].state, 21)));
                }
                if (!string.IsNullOrEmpty(pSales[0].zipcode))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pSales[0].zipcode, 13)));
                }

                // other_reference_of_detail is sent as CheckNumber, limited to 25, and only when
                // it is present.
                if (!string.IsNullOrEmpty(pSales[0].other_reference_of_detail))
                    salesReceiptAdd.AppendChild(MakeSimpleElem(xmldoc, "CheckNumber", Common.Truncate(pSales[0].other_reference_of_detail, 25)));

                // Common.GetPaymentMethod maps the stored payment_method to a name. When it
                // returns null or empty, PaymentMethodRef is omitted.
                var PaymentMethod = Common.GetPaymentMethod(pSales[0].payment_method);
                if (!string.IsNullOrEmpty(PaymentMethod))
                {
                    XmlElement paymentMethodRefElem = xmldoc.CreateElement("PaymentMethodRef");
                    salesReceiptAdd.AppendChild(paymentMethodRefElem);
                    paymentMethodRefElem.AppendChild(MakeSimpleElem(xmldoc, "FullName", PaymentMethod));
                }

                // The first row with a positive dr supplies the deposit account's full name from
                // account_mapping. If there is no debit row, DepositToAccountRef is omitted. Debit
                // rows never become lines.
                Sale debitSale = pSales.Count(a => a.dr > 0) > 0 ? pSales.First(a => a.dr > 0) : null;
                if (debitSale != null)
                {
                    XmlElement depositToAccountRef = xmldoc.CreateElement("DepositToAccountRef");
                    salesReceiptAdd.AppendChild(depositToAccountRef);
                    depositToAccountRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", debitSale.account_mapping));
                }

                // Set only when a line is actually appended. A row with a positive cr but an empty
                // account name is skipped and does not count.
                Boolean IsCreditLinesExist = false;
                //	* Credit rows
                foreach (Sale objSale in pSales)
                {
                    // Only positive credits become lines; rows with zero or negative cr are
                    // ignored. For each credit row, account_name (limited to 31 and trimmed) is
                    // used as the item's full name, and cr becomes the line Amount.
                    if (objSale.cr > 0)
                    {
                        string lineAccountName = "";
                        lineAccountName = Common.Truncate(string.IsNullOrEmpty(objSale.account_name) ? "" : objSale.account_name, 31).Trim();
                        var lineDescription = string.IsNullOrEmpty(objSale.memo_of_detail) ? "" : objSale.memo_of_detail;
                        var amount = objSale.cr;
                        // unitprice stays 0, so AddSalesReceiptLine writes no Quantity. With both
                        // flags false it writes cr as Amount; for example, cr 25 gives Amount
                        // "25.00".
                        double unitprice = 0;
                        // An empty tax code makes AddSalesReceiptLine fall back to "Non".
                        string lineTaxCode = "";

                        // The trim comes after Truncate, so a name of only spaces is skipped here
                        // too.
                        if (string.IsNullOrEmpty(lineAccountName))
                        {
                            continue;
                        }
                        IsCreditLinesExist = true;
                        salesReceiptAdd.AppendChild(AddSalesReceiptLine(xmldoc, "SalesReceiptLineAdd", lineAccountName, lineDescription, unitprice, amount, false, false, lineTaxCode));
                    }
                }

                // A receipt with no lines is never sent. For example, rows that carry only dr
                // values end here with Failed.
                if (!IsCreditLinesExist)
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines in Sales Receipt";
                    log.SyncDetail += Environment.NewLine + "There are no credit lines in Sales Receipt";
                    bgWorker.ReportProgress(0, "There are no credit lines in Sales Receipt");
                    return IsRecordAdded;
                }

                // The whole document is sent as one string, and the reply text comes back. LoadXml
                // throws on a malformed reply, and the catch block logs that.
                string requestTxt = xmldoc.OuterXml;
                string responseTxt = QBConnection.ProcessRequest(requestTxt);
                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(responseTxt);
                XmlNodeList qbXMLMsgsRs = outputXMLDoc.GetElementsByTagName("SalesReceiptAddRs");
                // Exactly one SalesReceiptAddRs is expected. With none or several, the method
                // falls through and returns false without touching the log.
                if (qbXMLMsgsRs.Count == 1)
                {
                    XmlNode statusRs = qbXMLMsgsRs.Item(0);
                    XmlAttributeCollection attrCol = statusRs.Attributes;
                    string statusCode = attrCol.GetNamedItem("statusCode").Value;
                    string statusSeverity = attrCol.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attrCol.GetNamedItem("statusMessage").Value;
                    // Convert.ToInt32 throws on a non-numeric code, which the catch block handles.
                    // A non-negative code enters this block: Failed is written first and stays for
                    // every outcome except code 0, which overwrites it with Success. A negative
                    // code skips the block, and the method returns false with the log unchanged.
                    if (!(Convert.ToInt32(statusCode) < 0))
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;
                        // Code 3140 is handled by matching the message text. Each branch below
                        // deals with one kind of invalid reference: it extracts the name, creates
                        // the record, then resends the whole receipt. A 3140 message that matches
                        // no branch returns false with Failed and the server message.
                        if (statusCode == "3140")
                        {
                            // The customer is created from the first row. If creation fails,
                            // Failed and the server message stay in the log and the method returns
                            // false.
                            if (statusMessage.Contains("There is an invalid reference to QuickBooks Customer"))
                            {
                                log.SyncDetail += Environment.NewLine + "Adding Customer... " + custFullName;
                                if (clsCustomer.QBAddCustomer(pSales[0], "", bgWorker, log))
                                {
                                    // The nested call rebuilds the request from the same rows, so
                                    // the customer can now be matched by name. Its result becomes
                                    // this call's result, and its log writes replace this call's.
                                    IsRecordAdded = AddSalesReceipt(pSales, bgWorker, log);
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks DepositToAccount"))
                            {
                                // Splitting on double quotes with empty entries removed puts the
                                // quoted name at index 1. For example, '... DepositToAccount
                                // "Bank:Checking" in ...' gives three pieces, and tmpStr[1] is
                                // "Bank:Checking". A message with no quoted part gives one piece,
                                // and nothing is created.
                                var tmpStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpStr.Count() > 1)
                                {
                                    string AccountName = tmpStr[1];
                                    string AccountType = "";
                                    // The row whose account_mapping equals the quoted name
                                    // supplies account_subtype, account_type and account_head.
                                    // Common.GetAccountType turns these into the type for the new
                                    // account.
                                    Sale acSale = pSales.First(s => s.account_mapping == AccountName);
                                    if (acSale != null)
                                    {
                                        AccountType = Common.GetAccountType(acSale.account_subtype,acSale.account_type,  acSale.account_head);
                                    }

                                    // The full name is split on colons. The last segment is the
                                    // account to create, and the earlier segments, rejoined with
                                    // colons, form its parent. For example, "Bank:Cash:Drawer"
                                    // creates "Drawer" under "Bank:Cash", while "Cash" alone
                                    // creates "Cash" with an empty parent because the loop runs
                                    // zero times.
                                    string strAccountName = AccountName;
                                    string[] a = AccountName.Split(':');
                                    if (a.Count() > 1) strAccountName = a[a.Length - 1];

                                    string parentAcName = "";
                                    for (int i = 0; i < a.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(parentAcName))
                                            parentAcName = a[i];
                                        else
                                            parentAcName = parentAcName + ":" + a[i];
                                    }
                                    log.SyncDetail += Environment.NewLine + "Adding DepositToAccount... " + strAccountName;
                                    Accounts clsAccounts = new Accounts();
                                    // The add is retried only when AddAccount reports success. On
                                    // failure, this branch writes no message of its own, and
                                    // Failed with the server message stays.
                                    if (clsAccounts.AddAccount(strAccountName, parentAcName, AccountType, bgWorker, log))
                                    {
                                        IsRecordAdded = AddSalesReceipt(pSales, bgWorker, log);
                                    }

                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Item"))
                            {
                                // The quoted item name is matched back to the rows so the new item
                                // can be built from a row's data.
                                Items clsProduct = new Items();
                                var tmpStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpStr.Count() > 1)
                                {
                                    string ProductName = tmpStr[1];
                                    // The missing item is matched to rows by account_name, cut and
                                    // trimmed as the line sent it. The first match supplies the data
                                    // for the new service item.
                                    List<Sale> FoundSales = pSales.Where(w => Common.Truncate(w.account_name, 31).Trim() == ProductName).ToList();

                                    log.SyncDetail += Environment.NewLine + "Adding Item... " + ProductName;
                                    // The item is built from the first matching row, and the retry
                                    // follows only when ServiceItemAdd reports success.
                                    if (clsProduct.ServiceItemAdd(FoundSales[0], bgWorker, log))
                                    {
                                        log.SyncDetail += Environment.NewLine + "Item added Successfully";
                                        IsRecordAdded = AddSalesReceipt(pSales, bgWorker, log);
                                    }
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks PaymentMethod"))
                            {
                                // The payment method name is taken exactly as quoted, with no
                                // colon handling, unlike accounts and classes.
                                var tmpStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpStr.Count() > 1)
                                {
                                    string PaymentMethodName = tmpStr[1];

                                    General clsGeneralSettings = new General();

                                    log.SyncDetail += Environment.NewLine + "Adding Payment Method... " + PaymentMethodName;
                                    // Unlike the account and item branches, a failed payment
                                    // method add writes its own error line and progress message
                                    // before returning false.
                                    if (clsGeneralSettings.AddPaymentMethod(PaymentMethodName))
                                    {
                                        log.SyncDetail += Environment.NewLine + "PaymentMethod added Successfully";
                                        IsRecordAdded = AddSalesReceipt(pSales, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail += Environment.NewLine + "Error: Adding in Payment Method";
                                        bgWorker.ReportProgress(0, "Error: Adding in Payment Method... " + PaymentMethodName);
                                    }
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class"))
                            {
                                // Class names get the same colon split as accounts:
                                // "Events:Dinner" creates "Dinner" under parent "Events".
                                var tmpStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpStr.Count() > 1)
                                {
                                    string ClassName = tmpStr[1];

                                    General clsGeneralSettings = new General();

                                    log.SyncDetail += Environment.NewLine + "Adding Class... " + ClassName;

                                    string strClassName = ClassName;
                                    string[] a = ClassName.Split(':');
                                    if (a.Count() > 1) strClassName = a[a.Length - 1];

                                    string parentClassName = "";
                                    for (int i = 0; i < a.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(parentClassName))
                                            parentClassName = a[i];
                                        else
                                            parentClassName = parentClassName + ":" + a[i];
                                    }

                                    // A successful AddClass triggers a full resend. A failure
                                    // records an error and returns false with Failed and the
                                    // server message.
                                    if (clsGeneralSettings.AddClass(strClassName, parentClassName))
                                    {
                                        log.SyncDetail += Environment.NewLine + "Class added Successfully";
                                        IsRecordAdded = AddSalesReceipt(pSales, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail += Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + ClassName);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // "//SalesReceiptRet" is an absolute path, so it searches the whole
                            // response document, not only statusRs. The loop returns during its
                            // first pass, so only the first receipt returned is used.
                            XmlNodeList xList = statusRs.SelectNodes("//SalesReceiptRet");
                            for (int i = 0; i < xList.Count; i++)
                            {
                                XmlNode xSaleRetNode = xList.Item(i);
                                string txnID = xSaleRetNode.SelectSingleNode("./TxnID").InnerText;
                                BradavoCustom clsBradavoCustom = new BradavoCustom();

                                // The new TxnID is stored against transaction_master_id, with
                                // MasjidKey and the status message passed along. The braces after
                                // this call open a plain block, and the customer update inside it
                                // runs whatever this call did.
                                clsBradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pSales[0].transaction_master_id, txnID, statusMessage);
                                {
                                    if (xSaleRetNode.SelectSingleNode("./CustomerRef") != null)
                                    {
                                        // When the sale had no stored customer id (it was matched
                                        // by name), the ListID assigned by the server is copied
                                        // onto the first row and saved. It goes to the donor
                                        // record when contact_id is positive, otherwise to the
                                        // customer record by customer_id. An id that is already
                                        // set is left alone.
                                        string ListID = xSaleRetNode.SelectSingleNode("./CustomerRef/ListID").InnerText;
                                        if (string.IsNullOrEmpty(pSales[0].qb_customer_id))
                                        {
                                            pSales[0].qb_customer_id = ListID;
                                            if (pSales[0].contact_id > 0)
                                            {
                                                clsBradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, pSales[0].contact_id, ListID);
                                            }
                                            else
                                            {
                                                clsBradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, pSales[0].customer_id, ListID);
                                            }
                                        }
                                    }
                                }
                                // The logged RefNumber is read from the response, not copied from
                                // the request.
                                if (xSaleRetNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = xSaleRetNode.SelectSingleNode("./RefNumber").InnerText;
                                }
                                // Only an exact, case-sensitive "VOIDED" in fin_status makes the
                                // receipt get voided right after it is created, using the new
                                // TxnID.
                                if (pSales[0].fin_status == "VOIDED")
                                {
                                    // Whatever VoidTxn writes into log.StatusCode is replaced by
                                    // Success a few lines below, and StatusDesc is set right after
                                    // this call.
                                    QBTransaction.VoidTxn("SalesReceipt", txnID, pSales[0].transaction_master_id, bgWorker, log);

                                    log.StatusDesc = "Sales Receipt Added and Voided";
                                    log.SyncDetail += Environment.NewLine + "Sales Receipt added and Voided Successfully";
                                    bgWorker.ReportProgress(0, "Sales Receipt added and Voided Successfully");
                                }
                                else
                                {
                                    log.StatusDesc = "Sales Receipt Added";
                                    log.SyncDetail += Environment.NewLine + "Sales Receipt added Successfully";
                                    bgWorker.ReportProgress(0, "Sales Receipt added Successfully");
                                }

                                // QBId holds the created transaction's id. IsEdit false marks a
                                // new record; the update path sets it true.
                                log.QBId = txnID;
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                IsRecordAdded = true;
                                return IsRecordAdded;
                            }
                        }
                        else
                        {
                            // Any other non-negative code, neither 3140 nor 0, ends here. The
                            // message is recorded, and the Failed status set above stays.
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try ends here, including a bad index, a parse failure,
                // a missing attribute or an error from a helper. Afterwards the method returns
                // whatever IsRecordAdded held when the exception occurred.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                // UnkownFailed separates thrown errors from the Failed status used for requests
                // the server rejected.
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }
            return IsRecordAdded;
        }

        /// <summary>
        /// Modifies the receipt named by the first row's qb_txn_id, rebuilding the header and lines
        /// from the rows the same way the add path does. It returns false with no log entry when
        /// qb_txn_id is empty, and with Failed when no edit sequence comes back. Only customer,
        /// item and class references are repaired here; a deposit account or payment method error
        /// ends as Failed with the server message.
        /// </summary>
        public bool UpdateSalesReceipt(List<Sale> pSales, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            Customers clsCustomer = new Customers();
            bool IsRecordUpdated = false;
            try
            {
                if (string.IsNullOrEmpty(pSales[0].qb_txn_id))
                    return IsRecordUpdated;
                // The modify is accepted only with the server's current edit sequence, so it is
                // queried just before the request is built. An empty result means no receipt came
                // back for that TxnID. Exceptions from the query are rethrown and land in this
                // method's catch.
                string editSequence = GetSalesReceiptEditSequence(pSales[0].qb_txn_id);
                if (string.IsNullOrEmpty(editSequence))
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "Record not found in QuickBooks";
                    log.SyncDetail += Environment.NewLine + "SR Record '" + pSales[0].qb_txn_id + "' not found in QuickBooks";
                    bgWorker.ReportProgress(0, "Record not found in QuickBooks");
                    return IsRecordUpdated;
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", null, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement salesReceiptModRq = xmldoc.CreateElement("SalesReceiptModRq");
                qbXMLMsgsRq.AppendChild(salesReceiptModRq);
                XmlElement salesReceiptMod = xmldoc.CreateElement("SalesReceiptMod");
                salesReceiptModRq.AppendChild(salesReceiptMod);
                // TxnID and EditSequence come first in SalesReceiptMod, ahead of the same header
                // fields the add path writes.
                salesReceiptMod.AppendChild(MakeSimpleElem(xmldoc, "TxnID", pSales[0].qb_txn_id));
                salesReceiptMod.AppendChild(MakeSimpleElem(xmldoc, "EditSequence", editSequence));

                // Unlike the add path, this name is not checked for empty. It is only sent when
                // CustomerRef falls back to FullName.
                string custFullName = pSales[0].display_as;
                custFullName = Common.Truncate(custFullName.Trim(), 41);

                XmlElement customerRef = xmldoc.CreateElement("CustomerRef");
                salesReceiptMod.AppendChild(customerRef);
                if (!string.IsNullOrEmpty(pSales[0].qb_customer_id))
                {
                    string customerEditSequence = clsCustomer.GetCustomerEditSequence(pSales[0].qb_customer_id);
                    if (!string.IsNullOrEmpty(customerEditSequence))
                        customerRef.AppendChild(MakeSimpleElem(xmldoc, "ListID", pSales[0].qb_customer_id));
                    else
                        customerRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", custFullName));
                }
                else
                    customerRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", custFullName));

                // Unlike the add path, ClassRef is written unconditionally here, with class_name
                // as its FullName.
                string classRef = pSales[0].class_name;
                XmlElement classRefElem = xmldoc.CreateElement("ClassRef");
                salesReceiptMod.AppendChild(classRefElem);
                classRefElem.AppendChild(MakeSimpleElem(xmldoc, "FullName", classRef));

                DateTime dteTxnDate = DateTime.Now;
                DateTime.TryParse(pSales[0].transaction_date, out dteTxnDate);
                if (dteTxnDate.Equals(DateTime.MinValue)) dteTxnDate = DateTime.Now;
                salesReceiptMod.AppendChild(MakeSimpleElem(xmldoc, "TxnDate", dteTxnDate.ToString("yyyy-MM-dd")));
                string refNumber = Common.Truncate(pSales[0].reference_number.ToString(), 11);
                salesReceiptMod.AppendChild(MakeSimpleElem(xmldoc, "RefNumber", refNumber));


                XmlElement billAddress = xmldoc.CreateElement("BillAddress");
                salesReceiptMod.AppendChild(billAddress);
                if (!string.IsNullOrEmpty(pSales[0].address1))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(pSales[0].address1, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].address2))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pSales[0].address2, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].city))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pSales[0].city, 31)));
                }
                if (!string.IsNullOrEmpty(pSales[0].state))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pSales[0].state, 21)));
                }
                if (!string.IsNullOrEmpty(pSales[0].zipcode))
                {
                    billAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pSales[0].zipcode, 13)));
                }

                XmlElement shippingAddress = xmldoc.CreateElement("ShipAddress");
                salesReceiptMod.AppendChild(shippingAddress);
                if (!string.IsNullOrEmpty(pSales[0].address1))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(pSales[0].address1, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].address2))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pSales[0].address2, 41)));
                }
                if (!string.IsNullOrEmpty(pSales[0].city))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pSales[0].city, 31)));
                }
                if (!string.IsNullOrEmpty(pSales[0].state))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pSales[0].state, 21)));
                }
                if (!string.IsNullOrEmpty(pSales[0].zipcode))
                {
                    shippingAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pSales[0].zipcode, 13)));
                }

                if (!string.IsNullOrEmpty(pSales[0].other_reference_of_detail))
                    salesReceiptMod.AppendChild(MakeSimpleElem(xmldoc, "CheckNumber", Common.Truncate(pSales[0].other_reference_of_detail, 25)));

                var PaymentMethod = Common.GetPaymentMethod(pSales[0].payment_method);
                if (!string.IsNullOrEmpty(PaymentMethod))
                {
                    XmlElement paymentMethodRefElem = xmldoc.CreateElement("PaymentMethodRef");
                    salesReceiptMod.AppendChild(paymentMethodRefElem);
                    paymentMethodRefElem.AppendChild(MakeSimpleElem(xmldoc, "FullName", PaymentMethod));
                }

                Sale debitSale = pSales.Count(a => a.dr > 0) > 0 ? pSales.First(a => a.dr > 0) : null;
                if (debitSale != null)
                {
                    XmlElement depositToAccountRef = xmldoc.CreateElement("DepositToAccountRef");
                    salesReceiptMod.AppendChild(depositToAccountRef);
                    depositToAccountRef.AppendChild(MakeSimpleElem(xmldoc, "FullName", debitSale.account_mapping));
                }

                // Line building matches the add path. The only difference is the element name
                // SalesReceiptLineMod, which makes AddSalesReceiptLine add TxnLineID -1.
                Boolean IsCreditLinesExist = false;
                //	* Credit rows
                foreach (Sale objSale in pSales)
                {
                    if (objSale.cr > 0)
                    {
                        string lineAccountName = "";
                        lineAccountName = Common.Truncate(string.IsNullOrEmpty(objSale.account_name) ? "" : objSale.account_name, 31).Trim();
                        var lineDescription = string.IsNullOrEmpty(objSale.memo_of_detail) ? "" : objSale.memo_of_detail;
                        var amount = objSale.cr;
                        double unitprice = 0;
                        string lineTaxCode = "";

                        if (string.IsNullOrEmpty(lineAccountName))
                        {
                            continue;
                        }
                        IsCreditLinesExist = true;
                        salesReceiptMod.AppendChild(AddSalesReceiptLine(xmldoc, "SalesReceiptLineMod", lineAccountName, lineDescription, unitprice, amount, false, false, lineTaxCode));
                    }
                }

                // A modify with no credit lines is not sent; the receipt is left as it is and
                // Failed is logged.
                if (!IsCreditLinesExist)
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = "There are no credit lines in Sales Receipt";
                    log.SyncDetail += Environment.NewLine + "There are no credit lines in Sales Receipt";
                    bgWorker.ReportProgress(0, "There are no credit lines in Sales Receipt");
                    return IsRecordUpdated;
                }

                string requestTxt = xmldoc.OuterXml;
                string responseTxt = QBConnection.ProcessRequest(requestTxt);

                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(responseTxt);
                // The status is read from SalesReceiptModRs. None or several of these make the
                // method return false without logging.
                XmlNodeList qbXMLMsgsRs = outputXMLDoc.GetElementsByTagName("SalesReceiptModRs");
                if (qbXMLMsgsRs.Count == 1)
                {
                    XmlNode statusRs = qbXMLMsgsRs.Item(0);
                    XmlAttributeCollection attrCol = statusRs.Attributes;
                    string statusCode = attrCol.GetNamedItem("statusCode").Value;
                    string statusSeverity = attrCol.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attrCol.GetNamedItem("statusMessage").Value;
                    if (!(Convert.ToInt32(statusCode) < 0))
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;
                        // Each repair below reruns UpdateSalesReceipt from the start, so a fresh
                        // edit sequence is fetched before the resend.
                        if (statusCode == "3140")
                        {
                            if (statusMessage.Contains("There is an invalid reference to QuickBooks Customer"))
                            {
                                log.SyncDetail += Environment.NewLine + "Adding Customer... " + custFullName;
                                if (clsCustomer.QBAddCustomer(pSales[0], "", bgWorker, log))
                                {
                                    IsRecordUpdated = UpdateSalesReceipt(pSales, bgWorker, log);
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Item"))
                            {
                                Items clsProduct = new Items();
                                var tmpStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpStr.Count() > 1)
                                {
                                    string ProductName = tmpStr[1];
                                    // The match uses the same limit-then-trim as the line names,
                                    // so the quoted name from the server is compared against the
                                    // text actually sent.
                                    List<Sale> FoundSales = pSales.Where(w => Common.Truncate(w.account_name, 31).Trim() == ProductName).ToList();

                                    log.SyncDetail += Environment.NewLine + "Adding Item... " + ProductName;
                                    if (clsProduct.ServiceItemAdd(FoundSales[0], bgWorker, log))
                                    {
                                        log.SyncDetail += Environment.NewLine + "Item added Successfully";
                                        IsRecordUpdated = UpdateSalesReceipt(pSales, bgWorker, log);
                                    }
                                }
                            }
                            else if (statusMessage.Contains("There is an invalid reference to QuickBooks Class"))
                            {
                                var tmpStr = statusMessage.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpStr.Count() > 1)
                                {
                                    string ClassName = tmpStr[1];

                                    General clsGeneralSettings = new General();

                                    log.SyncDetail += Environment.NewLine + "Adding Class... " + ClassName;

                                    string strClassName = ClassName;
                                    // Same colon split as the add path: the last segment is
                                    // created under the rest, joined back with colons.
                                    string[] a = ClassName.Split(':');
                                    if (a.Count() > 1) strClassName = a[a.Length - 1];

                                    string parentClassName = "";
                                    for (int i = 0; i < a.Length - 1; i++)
                                    {
                                        if (string.IsNullOrEmpty(parentClassName))
                                            parentClassName = a[i];
                                        else
                                            parentClassName = parentClassName + ":" + a[i];
                                    }

                                    if (clsGeneralSettings.AddClass(strClassName, parentClassName))
                                    {
                                        log.SyncDetail += Environment.NewLine + "Class added Successfully";
                                        IsRecordUpdated = UpdateSalesReceipt(pSales, bgWorker, log);
                                    }
                                    else
                                    {
                                        log.SyncDetail += Environment.NewLine + "Error: Adding in Class";
                                        bgWorker.ReportProgress(0, "Error: Adding in Class... " + ClassName);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // As in the add path, only the first SalesReceiptRet is used, and its
                            // TxnID is saved back against transaction_master_id.
                            XmlNodeList xList = statusRs.SelectNodes("//SalesReceiptRet");
                            for (int i = 0; i < xList.Count; i++)
                            {
                                XmlNode xSaleRetNode = xList.Item(i);

                                string txnID = xSaleRetNode.SelectSingleNode("./TxnID").InnerText;
                                BradavoCustom clsBradavoCustom = new BradavoCustom();

                                clsBradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, pSales[0].transaction_master_id, txnID, statusMessage);
                                {
                                    if (xSaleRetNode.SelectSingleNode("./CustomerRef") != null)
                                    {
                                        string ListID = xSaleRetNode.SelectSingleNode("./CustomerRef/ListID").InnerText;
                                        // The server's customer ListID is saved only when the sale
                                        // had none stored; an existing id stays as it is.
                                        if (string.IsNullOrEmpty(pSales[0].qb_customer_id))
                                        {
                                            pSales[0].qb_customer_id = ListID;
                                            if (pSales[0].contact_id > 0)
                                            {
                                                clsBradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, pSales[0].contact_id, ListID);
                                            }
                                            else
                                            {
                                                clsBradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, pSales[0].customer_id, ListID);
                                            }
                                        }
                                    }
                                }
                                if (xSaleRetNode.SelectSingleNode("./RefNumber") != null)
                                {
                                    log.QBRefNumber = xSaleRetNode.SelectSingleNode("./RefNumber").InnerText;
                                }
                                log.StatusDesc = "Sales Receipt Updated";
                                log.SyncDetail += Environment.NewLine + "Sales Receipt updated Successfully";
                                bgWorker.ReportProgress(0, "Sales Receipt updated Successfully");

                                log.QBId = txnID;
                                // IsEdit true marks a modification in the log. No void check is
                                // made on this path.
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                IsRecordUpdated = true;
                                return IsRecordUpdated;
                            }
                        }
                        else
                        {
                            // Non-negative codes other than 3140 and 0 end here with Failed and
                            // the server message.
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the add path, thrown errors are logged as UnkownFailed, and the method
                // returns IsRecordUpdated.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }

            return IsRecordUpdated;
        }

        /// <summary>
        /// Builds one line element named by LineType, with ItemRef FullName, Desc, an optional
        /// Quantity, a price and a SalesTaxCodeRef. Price rules: UseQBRate true writes neither Rate
        /// nor Amount; IsUnitRate true writes ProductAmount as Rate; otherwise a non-zero amount
        /// goes out as Amount and zero as Rate 0.00. Both callers here pass Quantity 0, both flags
        /// false and an empty tax code.
        /// </summary>
        public XmlElement AddSalesReceiptLine(XmlDocument inputXMLDoc, string LineType, string ProductName, string Desc, double Quantity, double ProductAmount, bool UseQBRate, bool IsUnitRate, string TaxCode)
        {
            XmlElement salesTransLineAdd = inputXMLDoc.CreateElement(LineType);
            // In a modify request, TxnLineID -1 makes the server treat the line as a new one. Add
            // lines carry no TxnLineID.
            if (LineType == "SalesReceiptLineMod")
            {
                salesTransLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "TxnLineID", "-1"));
            }
            XmlElement itemRef = inputXMLDoc.CreateElement("ItemRef");
            salesTransLineAdd.AppendChild(itemRef);
            itemRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", ProductName));
            // Desc is always written, even when it is an empty string.
            salesTransLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Desc", Desc));
            // Quantity is written only when positive. The format "###0.00" with invariant culture
            // gives a dot decimal and exactly two places: 3 gives "3.00", and 1234.567 gives
            // "1234.57".
            if (Quantity > 0) salesTransLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Quantity", Quantity.ToString("###0.00", CultureInfo.InvariantCulture)));
            if (!UseQBRate)
            {
                if (IsUnitRate)
                {
                    salesTransLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Rate", ProductAmount.ToString("###0.00", CultureInfo.InvariantCulture)));
                }
                else
                {
                    // A zero amount is sent as Rate 0.00 instead of Amount. For example, 25 gives
                    // Amount "25.00", and 0 gives Rate "0.00".
                    if (ProductAmount != 0)
                        salesTransLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Amount", ProductAmount.ToString("###0.00", CultureInfo.InvariantCulture)));
                    else
                        salesTransLineAdd.AppendChild(MakeSimpleElem(inputXMLDoc, "Rate", "0.00"));
                }
            }
            XmlElement salesTaxCodeRef = inputXMLDoc.CreateElement("SalesTaxCodeRef");
            salesTransLineAdd.AppendChild(salesTaxCodeRef);
            // An empty or null TaxCode falls back to the code name "Non".
            salesTaxCodeRef.AppendChild(MakeSimpleElem(inputXMLDoc, "FullName", string.IsNullOrEmpty(TaxCode) ? "Non" : TaxCode));

            return salesTransLineAdd;
        }

        /// <summary>
        /// Queries one receipt by TxnID and returns the EditSequence of the first SalesReceiptRet
        /// in the reply. It returns an empty string when the response element is missing or
        /// duplicated, when the status code is negative, or when no receipt comes back. Exceptions
        /// go to the caller.
        /// </summary>
        public string GetSalesReceiptEditSequence(string TxnID)
        {
            string editSequence = "";
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Unlike the add and modify requests, this declaration carries Common.XMLEncoding.
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement salesReceiptQueryRq = xmldoc.CreateElement("SalesReceiptQueryRq");
                qbXMLMsgsRq.AppendChild(salesReceiptQueryRq);
                salesReceiptQueryRq.AppendChild(MakeSimpleElem(xmldoc, "TxnID", TxnID));
                // The two IncludeRetElement entries limit the returned receipt to its TxnID and
                // EditSequence.
                salesReceiptQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "TxnID"));
                salesReceiptQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "EditSequence"));
                string requestTxt = xmldoc.OuterXml;
                string responseTxt = QBConnection.ProcessRequest(requestTxt);
                XmlDocument outputXMLDoc = new XmlDocument();
                outputXMLDoc.LoadXml(responseTxt);
                XmlNodeList qbXMLMsgsRs = outputXMLDoc.GetElementsByTagName("SalesReceiptQueryRs");
                if (qbXMLMsgsRs.Count == 1)
                {
                    XmlNode statusRs = qbXMLMsgsRs.Item(0);
                    XmlAttributeCollection attrCol = statusRs.Attributes;
                    string statusCode = attrCol.GetNamedItem("statusCode").Value;
                    string statusSeverity = attrCol.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attrCol.GetNamedItem("statusMessage").Value;
                    // Every query status, success included, is written to the application log with
                    // its severity.
                    Common.ApplicationLog(statusRs.Name + " - " + statusCode, statusMessage, statusSeverity);
                    // Non-negative codes, warnings included, go on to read the receipt. Negative
                    // codes leave the result empty.
                    if (!(Convert.ToInt32(statusCode) < 0))
                    {
                        XmlNodeList xList = statusRs.SelectNodes("//SalesReceiptRet");
                        for (int i = 0; i < xList.Count; i++)
                        {
                            XmlNode xSaleRetNode = xList.Item(i);
                            // The method returns on the first receipt found, so later matches are
                            // never read.
                            editSequence = xSaleRetNode.SelectSingleNode("./EditSequence").InnerText;
                            return editSequence;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is passed up, so UpdateSalesReceipt's catch records it as
                // UnkownFailed.
                throw ex;
            }
            return editSequence;
        }

        /// <summary>
        /// Creates an element whose only content is tagVal as text. Because the value is stored as
        /// a text node, characters such as &amp; or &lt; are escaped when OuterXml is serialized.
        /// </summary>
        private XmlElement MakeSimpleElem(XmlDocument doc, string tagName, string tagVal)
        {
            XmlElement qbElem = doc.CreateElement(tagName);
            qbElem.InnerText = tagVal;
            return qbElem;
        }
    }
}
