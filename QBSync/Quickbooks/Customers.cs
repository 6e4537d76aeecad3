/*
 * Builds qbXML customer requests, sends each through QBConnection.ProcessRequest, and turns the
 * replies into logged results, stored IDs and a CSV export. Each request method builds the same
 * envelope by hand, submits its OuterXml, reparses the reply and reads the status attributes of
 * the single matching response element. On code 3100 the add methods look the name up with
 * GetCustomerListID and store any ListID found through UpdateDonorQBListID or
 * UpdateCustomerQBListID. If nothing is found, they call themselves once more with an ID appended
 * to the name. The Customer add passes a found record to QBModCustomer, together with the
 * EditSequence from that lookup.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using QBSync.WebService;
using System.ComponentModel;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Holds no state of its own. Each method builds a fresh XmlDocument and reads only its
    /// arguments, the Common settings and the reply. Each call to the service is synchronous: it
    /// waits until ProcessRequest returns the reply string.
    /// </summary>
    public class Customers
    {
        #region Add/Mod                
        /// <summary>
        /// Creates an element whose text is tagVal. Setting InnerText stores the value as a text
        /// node, so characters such as &amp; or &lt; are escaped when OuterXml is written rather
        /// than read as markup. The element is returned unattached, so the order of these calls
        /// decides the order of elements in the request.
        /// </summary>
        private XmlElement MakeSimpleElem(XmlDocument doc, string tagName, string tagVal)
        {
            XmlElement elem = doc.CreateElement(tagName);
            elem.InnerText = tagVal;
            return elem;
        }
        /// <summary>
        /// Adds one Customer and reports the outcome through the return value and the log.
        /// pNamePostFix is empty on a first call and holds an ID on the single retry; it must not
        /// be null, because its Length is read first. Returns true only after code 0 with at least
        /// one CustomerRet, or when a name clash is settled by QBModCustomer or by a successful
        /// retry. Exceptions from any step, lookups and ID updates included, are caught below and
        /// turn into false.
        /// </summary>
        public bool QBAddCustomer(Customer pCustomer, string pNamePostFix, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool functionReturnValue = false;
            try
            {
                string customerDisplayName = pCustomer.display_as;
                // Makes room for the postfix. With postfix "1234", the display name is cut to 41 -
                // 4 - 1 = 36 characters, so the space and the four digits still fit within 41.
                if (pNamePostFix.Length > 0)
                    customerDisplayName = Common.Truncate(pCustomer.display_as, 41 - pNamePostFix.Length - 1) + " " + pNamePostFix;

                // Trimming before the second Truncate keeps leading or trailing spaces from using
                // up the 41 characters. A display_as made only of spaces, with no postfix, becomes
                // empty here, and the method returns false before any request is sent.
                customerDisplayName = Common.Truncate(customerDisplayName.Trim(), 41);

                if (string.IsNullOrEmpty(customerDisplayName))
                    return false;

                // The declaration goes in first, because XmlDocument accepts a declaration only as
                // its first node. Next come the qbxml processing instruction carrying
                // Common.QuickBookVersion, then QBXML, QBXMLMsgsRq and one CustomerAddRq holding
                // the CustomerAdd.
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerAddRq");
                inner.AppendChild(inner1);

                XmlElement inner2 = doc.CreateElement("CustomerAdd");
                inner1.AppendChild(inner2);

                //'Customer

                //'mp Required, maximum length = 41
                inner2.AppendChild(MakeSimpleElem(doc, "Name", Common.Truncate(customerDisplayName.Trim(), 41)));

                //'sp Optional 
                inner2.AppendChild(MakeSimpleElem(doc, "IsActive", (pCustomer.status == "ACTIVE" ? 1 : 0).ToString()));

                //'sp Optional maximum length = 41
                if (!string.IsNullOrEmpty(pCustomer.company_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "CompanyName", Common.Truncate(pCustomer.company_name, 41)));

                //'sp Optional maximum length = 25
                if (!string.IsNullOrEmpty(pCustomer.first_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "FirstName", Common.Truncate(pCustomer.first_name, 25)));

                //'sp Optional maximum length = 25
                if (!string.IsNullOrEmpty(pCustomer.last_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "LastName", Common.Truncate(pCustomer.last_name, 25)));

                // BillAddress is appended even when every address field is empty, so the request
                // can carry an empty BillAddress element. Each child is added only for a non-empty
                // value, in the order Addr1, Addr2, City, State, PostalCode.
                XmlElement inner3 = doc.CreateElement("BillAddress");
                inner2.AppendChild(inner3);
                if (!string.IsNullOrEmpty(pCustomer.address1))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "Addr1", Common.Truncate(pCustomer.address1, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.address2))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "Addr2", Common.Truncate(pCustomer.address2, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.city))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "City", Common.Truncate(pCustomer.city, 31)));
                }
                if (!string.IsNullOrEmpty(pCustomer.state))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "State", Common.Truncate(pCustomer.state, 21)));
                }
                if (!string.IsNullOrEmpty(pCustomer.zipcode))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "PostalCode", Common.Truncate(pCustomer.zipcode, 13)));
                }

                // ShipAddress repeats the billing values field for field, so the two addresses
                // sent are always identical.
                XmlElement inner4 = doc.CreateElement("ShipAddress");
                inner2.AppendChild(inner4);
                if (!string.IsNullOrEmpty(pCustomer.address1))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "Addr1", Common.Truncate(pCustomer.address1, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.address2))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "Addr2", Common.Truncate(pCustomer.address2, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.city))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "City", Common.Truncate(pCustomer.city, 31)));
                }
                if (!string.IsNullOrEmpty(pCustomer.state))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "State", Common.Truncate(pCustomer.state, 21)));
                }
                if (!string.IsNullOrEmpty(pCustomer.zipcode))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "PostalCode", Common.Truncate(pCustomer.zipcode, 13)));
                }

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pCustomer.phone))
                    inner2.AppendChild(MakeSimpleElem(doc, "Phone", Common.Truncate(pCustomer.phone, 21)));

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pCustomer.contact_number))
                    inner2.AppendChild(MakeSimpleElem(doc, "AltPhone", Common.Truncate(pCustomer.contact_number, 21)));

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pCustomer.fax))
                    inner2.AppendChild(MakeSimpleElem(doc, "Fax", Common.Truncate(pCustomer.fax, 21)));

                //'sp Optional maximum length = 1023
                if (!string.IsNullOrEmpty(pCustomer.email))
                    inner2.AppendChild(MakeSimpleElem(doc, "Email", Common.Truncate(pCustomer.email, 1023)));

                //'sp Optional maximum length = 41
                if (!string.IsNullOrEmpty(pCustomer.contact_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "Contact", Common.Truncate(pCustomer.contact_name, 41)));

                // OuterXml serializes the whole document, declaration and processing instruction
                // included, into the string that ProcessRequest receives.
                string rqBuilder = doc.OuterXml;

                string response = QBConnection.ProcessRequest(rqBuilder);

                // The reply is parsed into a separate document. LoadXml throws on malformed text,
                // and that exception lands in the catch block below.
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(response);
                XmlNodeList nodeList = tempDoc.GetElementsByTagName("CustomerAddRs");
                // Only a reply with exactly one CustomerAddRs is examined. Zero or several leave
                // functionReturnValue false and the log unchanged.
                if (nodeList.Count == 1)
                {
                    XmlNode node = nodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    // If statusCode, statusSeverity or statusMessage is missing, GetNamedItem
                    // returns null and the .Value read throws, so the catch block records the
                    // failure. A statusCode that is not numeric makes Convert.ToInt32 throw in the
                    // same way.
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;

                    // A negative code skips every branch below, so the method returns false
                    // without touching the log. For other codes the log is first marked Failed
                    // with the service message. Only the code 0 branch replaces that with Success,
                    // so the 3100 path keeps Failed unless QBModCustomer or the retry overwrites
                    // it.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;

                        // 3100 is handled as a name clash, as the log text below states. The first
                        // remedy treats the name as an existing customer. The second, used when
                        // the lookup finds nothing, adds the record again under a name with an ID
                        // appended.
                        if (Convert.ToInt32(statusCode) == 3100)
                        {
                            //First Try
                            //Update Id for Customer in QuickBooks
                            MdlCustomer itemCustomer = GetCustomerListID(customerDisplayName);
                            // The lookup used the trimmed, truncated and possibly postfixed name
                            // that was sent, not display_as itself, so it searches for the exact
                            // Name the service rejected.
                            if (itemCustomer != null)
                            {
                                log.SyncDetail += Environment.NewLine + "Customer Name already used in QuickBooks, Updating its Id";
                                bgWorker.ReportProgress(0, "Customer Name already used in QuickBooks, Updating its Id....");
                                // A positive contact_id selects the donor update; zero or a
                                // negative value selects the customer update with fin_customer_id.
                                // Common.Settings.MasjidKey goes with every such call.
                                if (pCustomer.contact_id > 0)
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, pCustomer.contact_id, itemCustomer.ListID);
                                }
                                else
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, pCustomer.fin_customer_id, itemCustomer.ListID);
                                }
                                // qb_list_id must be set before QBModCustomer runs, because that
                                // method sends it as the ListID of the record to change. The
                                // EditSequence from the same lookup is passed alongside it.
                                pCustomer.qb_list_id = itemCustomer.ListID;
                                functionReturnValue = QBModCustomer(pCustomer, itemCustomer.EditSequence, bgWorker, log);
                            }
                            else
                            {
                                log.SyncDetail += Environment.NewLine + "Customer Name already used in some other entity in QuickBooks";
                                bgWorker.ReportProgress(0, "Customer Name already used in some other entity in QuickBooks");

                                //Second Try
                                //Add Id with customer name 
                                if (string.IsNullOrEmpty(pNamePostFix))
                                {
                                    // The postfix comes from the same ID that picks the donor or
                                    // customer update: contact_id when positive, fin_customer_id
                                    // otherwise.
                                    string postFix = "";
                                    if (pCustomer.contact_id > 0)
                                    {
                                        postFix = pCustomer.contact_id.ToString();
                                    }
                                    else
                                    {
                                        postFix = pCustomer.fin_customer_id.ToString();
                                    }
                                    // newName is built only for the log and progress messages. The
                                    // recursive call receives just postFix and rebuilds the same
                                    // name from display_as at its top; for example, display_as
                                    // "Ann Lee" with contact_id 8 gives "Ann Lee 8".
                                    string newName = Common.Truncate(pCustomer.display_as, 41 - postFix.Length - 1) + " " + postFix;
                                    newName = Common.Truncate(newName.Trim(), 41);

                                    log.SyncDetail += Environment.NewLine + "Customer Name changed to " + newName;
                                    bgWorker.ReportProgress(0, "Customer Name changed to " + newName);
                                    // The retry runs with a non-empty pNamePostFix. If it also
                                    // gets 3100 and the lookup finds nothing, it reaches the else
                                    // branch below and stops, so the recursion goes at most one
                                    // level deeper.
                                    functionReturnValue = QBAddCustomer(pCustomer, postFix, bgWorker, log);
                                    if (!functionReturnValue)
                                    {
                                        bgWorker.ReportProgress(0, "Error! Adding in Customer");
                                    }
                                }
                                else
                                {
                                    bgWorker.ReportProgress(0, "Error! Adding in Customer");
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The leading // makes the XPath search start at the document root
                            // rather than at node. Because the reply holds one response, it still
                            // finds that response's CustomerRet elements. Each one found has its
                            // ListID passed to the donor or customer update and marks the log as a
                            // successful add.
                            XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                            for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                            {
                                XmlNode tempNode = tempCustomerRetList.Item(i);
                                string ListID = tempNode.SelectSingleNode("./ListID").InnerText;
                                if (pCustomer.contact_id > 0)
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, pCustomer.contact_id, ListID);
                                }
                                else
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, pCustomer.fin_customer_id, ListID);
                                }
                                // IsEdit false separates this add from QBModCustomer's updates.
                                // QBRefNumber receives the name actually sent, which may carry the
                                // postfix.
                                log.QBId = ListID;
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                log.StatusDesc = "Customer Added";
                                log.QBRefNumber = customerDisplayName;
                                log.SyncDetail += Environment.NewLine + "Customer added Successfully";

                                bgWorker.ReportProgress(0, "Customer added Successfully");
                                functionReturnValue = true;
                            }
                        }
                        else
                        {
                            // Codes other than 0 and 3100 end here, with Failed already in the log
                            // and the service message appended to SyncDetail.
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building, sending or parsing is reported to the worker twice,
                // first a header line and then the message. It is also written to the application
                // log with its stack trace and recorded in the log as UnkownFailed.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");

                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }
            // Also reached after the catch, so an exception yields false. The recursive call and
            // QBModCustomer catch their own exceptions and return false the same way.
            return functionReturnValue;
        }

        /// <summary>
        /// Updates the customer named by pCustomer.qb_list_id, sending QBEditSequence with it, for
        /// example one obtained from GetCustomerListID. Fields are mapped with the same limits as
        /// the add. There is no clash recovery here, so any non-zero code counts as a failure.
        /// </summary>
        public bool QBModCustomer(Customer pCustomer, string QBEditSequence, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool functionReturnValue = false;
            try
            {
                string customerDisplayName = pCustomer.display_as;
                // No postfix applies here; the name is only trimmed and cut to 41. CustomerMod
                // carries no Name element, so this value is used only for log.QBRefNumber and for
                // the empty-name check.
                customerDisplayName = Common.Truncate(customerDisplayName.Trim(), 41);

                if (string.IsNullOrEmpty(customerDisplayName))
                    return false;

                // The envelope matches the add, with CustomerModRq and CustomerMod in place of the
                // add elements.
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerModRq");
                inner.AppendChild(inner1);

                XmlElement inner2 = doc.CreateElement("CustomerMod");
                inner1.AppendChild(inner2);

                //'Customer

                //'mp Required
                inner2.AppendChild(MakeSimpleElem(doc, "ListID", pCustomer.qb_list_id));

                //'sp Optional maximum length = 100
                inner2.AppendChild(MakeSimpleElem(doc, "EditSequence", QBEditSequence));

                //'sp Optional 
                inner2.AppendChild(MakeSimpleElem(doc, "IsActive", (pCustomer.status == "ACTIVE" ? 1 : 0).ToString()));

                //'sp Optional maximum length = 41
                if (!string.IsNullOrEmpty(pCustomer.company_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "CompanyName", Common.Truncate(pCustomer.company_name, 41)));

                //'sp Optional maximum length = 25
                if (!string.IsNullOrEmpty(pCustomer.first_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "FirstName", Common.Truncate(pCustomer.first_name, 25)));

                //'sp Optional maximum length = 25
                if (!string.IsNullOrEmpty(pCustomer.last_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "LastName", Common.Truncate(pCustomer.last_name, 25)));

                // Both addresses are rebuilt from the same fields as in the add. An empty
                // BillAddress or ShipAddress is still appended when no address fields are set.
                XmlElement inner3 = doc.CreateElement("BillAddress");
                inner2.AppendChild(inner3);
                if (!string.IsNullOrEmpty(pCustomer.address1))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "Addr1", Common.Truncate(pCustomer.address1, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.address2))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "Addr2", Common.Truncate(pCustomer.address2, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.city))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "City", Common.Truncate(pCustomer.city, 31)));
                }
                if (!string.IsNullOrEmpty(pCustomer.state))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "State", Common.Truncate(pCustomer.state, 21)));
                }
                if (!string.IsNullOrEmpty(pCustomer.zipcode))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "PostalCode", Common.Truncate(pCustomer.zipcode, 13)));
                }

                XmlElement inner4 = doc.CreateElement("ShipAddress");
                inner2.AppendChild(inner4);
                if (!string.IsNullOrEmpty(pCustomer.address1))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "Addr1", Common.Truncate(pCustomer.address1, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.address2))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "Addr2", Common.Truncate(pCustomer.address2, 41)));
                }
                if (!string.IsNullOrEmpty(pCustomer.city))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "City", Common.Truncate(pCustomer.city, 31)));
                }
                if (!string.IsNullOrEmpty(pCustomer.state))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "State", Common.Truncate(pCustomer.state, 21)));
                }
                if (!string.IsNullOrEmpty(pCustomer.zipcode))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "PostalCode", Common.Truncate(pCustomer.zipcode, 13)));
                }

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pCustomer.phone))
                    inner2.AppendChild(MakeSimpleElem(doc, "Phone", Common.Truncate(pCustomer.phone, 21)));

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pCustomer.contact_number))
                    inner2.AppendChild(MakeSimpleElem(doc, "AltPhone", Common.Truncate(pCustomer.contact_number, 21)));

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pCustomer.fax))
                    inner2.AppendChild(MakeSimpleElem(doc, "Fax", Common.Truncate(pCustomer.fax, 21)));

                //'sp Optional maximum length = 1023
                if (!string.IsNullOrEmpty(pCustomer.email))
                    inner2.AppendChild(MakeSimpleElem(doc, "Email", Common.Truncate(pCustomer.email, 1023)));

                //'sp Optional maximum length = 41
                if (!string.IsNullOrEmpty(pCustomer.contact_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "Contact", Common.Truncate(pCustomer.contact_name, 41)));

                string rqBuilder = doc.OuterXml;

                string response = QBConnection.ProcessRequest(rqBuilder);

                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(response);
                XmlNodeList nodeList = tempDoc.GetElementsByTagName("CustomerModRs");
                // Exactly one CustomerModRs is required. Anything else returns false with the log
                // as it was.
                if (nodeList.Count == 1)
                {
                    XmlNode node = nodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;

                    // Follows the add's pattern: a non-negative code first sets Failed, code 0
                    // replaces it with Success, and a negative code returns false with the log
                    // untouched.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;

                        if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The ListID logged is read back from the reply rather than taken from
                            // pCustomer. IsEdit true marks the log entry as an update.
                            XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                            for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                            {
                                XmlNode tempNode = tempCustomerRetList.Item(i);
                                string ListID = tempNode.SelectSingleNode("./ListID").InnerText;

                                log.QBId = ListID;
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                log.StatusDesc = "Customer Updated";
                                log.QBRefNumber = customerDisplayName;
                                log.SyncDetail += Environment.NewLine + "Customer Updated Successfully";

                                bgWorker.ReportProgress(0, "Customer Updated Successfully");
                                functionReturnValue = true;
                            }
                        }
                        else
                        {
                            // Any positive code ends here, and the Failed status set above stays.
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded as in the add, and the method then returns false.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }
            return functionReturnValue;
        }
        #endregion

        #region Query
        /// <summary>
        /// Queries one customer by ListID and returns its EditSequence. It returns an empty string
        /// when the reply lacks a single CustomerQueryRs, reports a negative code, or holds no
        /// CustomerRet. A positive code is not treated as failure. Exceptions, parse errors
        /// included, propagate to the caller.
        /// </summary>
        public string GetCustomerEditSequence(string ListID)
        {
            string returnVal = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerQueryRq");
                inner.AppendChild(inner1);

                // The ListID filter is appended before the two IncludeRetElement entries, which
                // ask for only ListID and EditSequence to be returned.
                inner1.AppendChild(MakeSimpleElem(doc, "ListID", ListID));

                inner1.AppendChild(MakeSimpleElem(doc, "IncludeRetElement", "ListID"));

                inner1.AppendChild(MakeSimpleElem(doc, "IncludeRetElement", "EditSequence"));


                //' Execute the query and obtain a response

                string queryRq = doc.OuterXml;
                string responseStr = QBConnection.ProcessRequest(queryRq);

                //' Parse the response XML string into an XmlDocument
                XmlDocument rspxmldoc = new XmlDocument();
                rspxmldoc.LoadXml(responseStr);

                XmlNodeList custNodeList = rspxmldoc.GetElementsByTagName("CustomerQueryRs");
                if (custNodeList.Count == 1)
                {
                    XmlNode node = custNodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;
                    if (Convert.ToInt32(statusCode) < 0)
                    {
                        return "";
                    }

                    // The loop returns on its first pass, so only the first CustomerRet counts.
                    // With none, the empty default falls through to the final return.
                    XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                    for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                    {
                        XmlNode tempNode = tempCustomerRetList.Item(i);
                        // A CustomerRet without EditSequence makes SelectSingleNode return null,
                        // so reading InnerText throws and the exception propagates.
                        returnVal = tempNode.SelectSingleNode("./EditSequence").InnerText;
                        return returnVal;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return returnVal;
        }

        /// <summary>
        /// Looks a customer up by FullName and returns a new MdlCustomer holding its ListID and
        /// EditSequence. It returns null when there is no single response, the code is negative, or
        /// nothing matched. The add methods call it after code 3100, and the Customer add passes
        /// its EditSequence to QBModCustomer.
        /// </summary>
        public MdlCustomer GetCustomerListID(string FullName)
        {
            MdlCustomer returnVal = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerQueryRq");
                inner.AppendChild(inner1);

                // FullName is sent exactly as given; the callers have already trimmed and
                // truncated it.
                inner1.AppendChild(MakeSimpleElem(doc, "FullName", FullName));

                inner1.AppendChild(MakeSimpleElem(doc, "IncludeRetElement", "ListID"));

                inner1.AppendChild(MakeSimpleElem(doc, "IncludeRetElement", "EditSequence"));


                //' Execute the query and obtain a response

                string queryRq = doc.OuterXml;
                string responseStr = QBConnection.ProcessRequest(queryRq);

                //' Parse the response XML string into an XmlDocument
                XmlDocument rspxmldoc = new XmlDocument();
                rspxmldoc.LoadXml(responseStr);

                XmlNodeList custNodeList = rspxmldoc.GetElementsByTagName("CustomerQueryRs");
                if (custNodeList.Count == 1)
                {
                    XmlNode node = custNodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;
                    if (Convert.ToInt32(statusCode) < 0)
                    {
                        return null;
                    }

                    // Only the first CustomerRet is used. Because returnVal is created inside the
                    // loop, it stays null when nothing matched.
                    XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                    for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                    {
                        returnVal = new MdlCustomer();
                        XmlNode tempNode = tempCustomerRetList.Item(i);
                        returnVal.ListID = tempNode.SelectSingleNode("./ListID").InnerText;
                        returnVal.EditSequence = tempNode.SelectSingleNode("./EditSequence").InnerText;
                        return returnVal;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return returnVal;
        }
        #endregion

        #region sale
        /// <summary>
        /// Adds the customer named on a Sale and writes the resulting ListID and name back onto the
        /// Sale, in qb_customer_id and display_as. Every request marks the customer active and
        /// sends the display name as CompanyName too. Code 3100 with a match reuses that record
        /// without modifying it. Without a match, the method retries once with an ID postfix.
        /// Exceptions are rethrown rather than logged here.
        /// </summary>
        public bool QBAddCustomer(Sale pSale, string pNamePostFix, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool functionReturnValue = false;
            try
            {
                string customerDisplayName = pSale.display_as;
                // Makes room for the postfix as the Customer overload does; for example,
                // customer_id 305 leaves 41 - 3 - 1 = 37 characters for the display name.
                if (pNamePostFix.Length > 0)
                    customerDisplayName = Common.Truncate(pSale.display_as, 41 - pNamePostFix.Length - 1) + " " + pNamePostFix;

                customerDisplayName = Common.Truncate(customerDisplayName.Trim(), 41);

                if (string.IsNullOrEmpty(customerDisplayName))
                    return false;

                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerAddRq");
                inner.AppendChild(inner1);

                XmlElement inner2 = doc.CreateElement("CustomerAdd");
                inner1.AppendChild(inner2);

                //'Customer

                //'mp Required, maximum length = 41
                inner2.AppendChild(MakeSimpleElem(doc, "Name", Common.Truncate(customerDisplayName.Trim(), 41)));

                //'sp Optional 
                inner2.AppendChild(MakeSimpleElem(doc, "IsActive", (1).ToString()));

                //'sp Optional maximum length = 41
                if (!string.IsNullOrEmpty(customerDisplayName))
                    inner2.AppendChild(MakeSimpleElem(doc, "CompanyName", Common.Truncate(customerDisplayName.Trim(), 41)));

                //'sp Optional maximum length = 25
                if (!string.IsNullOrEmpty(pSale.first_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "FirstName", Common.Truncate(pSale.first_name, 25)));

                //'sp Optional maximum length = 25
                if (!string.IsNullOrEmpty(pSale.last_name))
                    inner2.AppendChild(MakeSimpleElem(doc, "LastName", Common.Truncate(pSale.last_name, 25)));

                // Addresses follow the Customer add's rules: BillAddress and ShipAddress are
                // appended even when empty and get the same values. Only Phone and Email come
                // after them; this path sends no AltPhone, Fax or Contact.
                XmlElement inner3 = doc.CreateElement("BillAddress");
                inner2.AppendChild(inner3);
                if (!string.IsNullOrEmpty(pSale.address1))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "Addr1", Common.Truncate(pSale.address1, 41)));
                }
                if (!string.IsNullOrEmpty(pSale.address2))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "Addr2", Common.Truncate(pSale.address2, 41)));
                }
                if (!string.IsNullOrEmpty(pSale.city))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "City", Common.Truncate(pSale.city, 31)));
                }
                if (!string.IsNullOrEmpty(pSale.state))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "State", Common.Truncate(pSale.state, 21)));
                }
                if (!string.IsNullOrEmpty(pSale.zipcode))
                {
                    inner3.AppendChild(MakeSimpleElem(doc, "PostalCode", Common.Truncate(pSale.zipcode, 13)));
                }

                XmlElement inner4 = doc.CreateElement("ShipAddress");
                inner2.AppendChild(inner4);
                if (!string.IsNullOrEmpty(pSale.address1))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "Addr1", Common.Truncate(pSale.address1, 41)));
                }
                if (!string.IsNullOrEmpty(pSale.address2))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "Addr2", Common.Truncate(pSale.address2, 41)));
                }
                if (!string.IsNullOrEmpty(pSale.city))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "City", Common.Truncate(pSale.city, 31)));
                }
                if (!string.IsNullOrEmpty(pSale.state))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "State", Common.Truncate(pSale.state, 21)));
                }
                if (!string.IsNullOrEmpty(pSale.zipcode))
                {
                    inner4.AppendChild(MakeSimpleElem(doc, "PostalCode", Common.Truncate(pSale.zipcode, 13)));
                }

                //'sp Optional maximum length = 21
                if (!string.IsNullOrEmpty(pSale.phone))
                    inner2.AppendChild(MakeSimpleElem(doc, "Phone", Common.Truncate(pSale.phone, 21)));

                //'sp Optional maximum length = 1023
                if (!string.IsNullOrEmpty(pSale.email))
                    inner2.AppendChild(MakeSimpleElem(doc, "Email", Common.Truncate(pSale.email, 1023)));

                string rqBuilder = doc.OuterXml;

                string response = QBConnection.ProcessRequest(rqBuilder);

                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(response);
                XmlNodeList nodeList = tempDoc.GetElementsByTagName("CustomerAddRs");
                if (nodeList.Count == 1)
                {
                    XmlNode node = nodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;

                    // Unlike the Customer overload, no Failed status is set up front. The log
                    // status changes only for codes other than 0 and 3100, and success only adds a
                    // SyncDetail line. A negative code returns false with the log untouched.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        if (Convert.ToInt32(statusCode) == 3100)
                        {
                            //First Try
                            //Update Id for Customer in QuickBooks
                            MdlCustomer itemCustomer = GetCustomerListID(customerDisplayName);
                            // On a match, the Sale takes the existing ListID and the name that was
                            // sent, and the method returns true without sending a CustomerMod, so
                            // the existing record's fields stay as they are.
                            if (itemCustomer != null)
                            {
                                log.SyncDetail += Environment.NewLine + "Customer Name already used in QuickBooks, Updating its Id";

                                if (pSale.contact_id > 0)
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, pSale.contact_id, itemCustomer.ListID);
                                }
                                else
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, pSale.customer_id, itemCustomer.ListID);
                                }
                                // display_as becomes the trimmed and possibly postfixed name used
                                // in the lookup, so later steps refer to the Name the service
                                // already holds.
                                pSale.display_as = customerDisplayName;
                                pSale.qb_customer_id = itemCustomer.ListID;
                                functionReturnValue = true;
                            }
                            else
                            {
                                log.SyncDetail += Environment.NewLine + "Customer Name already used in some other entity in QuickBooks";

                                //Second Try
                                //Add Id with customer name 
                                if (string.IsNullOrEmpty(pNamePostFix))
                                {
                                    // postFix comes from contact_id when positive, otherwise from
                                    // customer_id. The recursive call receives it and rebuilds the
                                    // name from display_as, which this call has not changed.
                                    string postFix = "";
                                    if (pSale.contact_id > 0)
                                    {
                                        postFix = pSale.contact_id.ToString();
                                    }
                                    else
                                    {
                                        postFix = pSale.customer_id.ToString();
                                    }
                                    string newName = Common.Truncate(pSale.display_as, 41 - postFix.Length - 1) + " " + postFix;
                                    newName = Common.Truncate(newName.Trim(), 41);

                                    log.SyncDetail += Environment.NewLine + "Customer Name changed to " + newName;

                                    // The recursive call has a non-empty pNamePostFix, so a second
                                    // clash with no match ends in its else branch instead of
                                    // recursing again. Its result, and the ListID and name it
                                    // writes to pSale, become this call's outcome.
                                    functionReturnValue = QBAddCustomer(pSale, postFix, bgWorker, log);
                                    if (!functionReturnValue)
                                    {
                                        bgWorker.ReportProgress(0, "Error! Adding in Customer");
                                        log.SyncDetail += Environment.NewLine + "Error! Adding in Customer";
                                    }
                                }
                                else
                                {
                                    bgWorker.ReportProgress(0, "Error! Adding in Customer");
                                    log.SyncDetail += Environment.NewLine + "Error! Adding in Customer";
                                }
                            }
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // FullName is read as well as ListID. A CustomerRet lacking either
                            // makes InnerText throw, and the exception is rethrown.
                            XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                            for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                            {
                                XmlNode tempNode = tempCustomerRetList.Item(i);
                                string ListID = tempNode.SelectSingleNode("./ListID").InnerText;
                                string FullName = tempNode.SelectSingleNode("./FullName").InnerText;

                                // The Sale keeps the ListID and FullName the service returned,
                                // which differ from the original display_as when a postfix was
                                // added.
                                pSale.qb_customer_id = ListID;
                                pSale.display_as = FullName;
                                functionReturnValue = true;


                                if (pSale.contact_id > 0)
                                {
                                    // This branch uses BradavoData for the online ListID update,
                                    // while the other branches use BradavoCustom.
                                    BradavoData bradavoCustom = new BradavoData();
                                    bradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, pSale.contact_id, ListID);
                                }
                                else
                                {
                                    BradavoData bradavoCustom = new BradavoData();
                                    bradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, pSale.customer_id, ListID);
                                }
                                log.SyncDetail += Environment.NewLine + "Customer added Successfully";
                            }
                        }
                        else
                        {
                            // Other non-negative codes set Failed with the service message and
                            // report two progress lines, while functionReturnValue stays false.
                            log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                            log.StatusDesc = statusMessage;
                            log.SyncDetail += Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, "Error! Adding in Customer");
                            bgWorker.ReportProgress(0, statusMessage);
                        }
                    }
                }
                // Returned from inside the try, so the value reflects only the branch taken; the
                // catch always rethrows.
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds a customer known only by name and returns the new ListID, or an empty string when
        /// nothing was added. Name and CompanyName both get the name cut to 41, and IsActive is
        /// always 1. contactId and customerId pick which update receives a clashing name's ListID
        /// and which ID forms the retry postfix; contactId is used when positive. Exceptions are
        /// rethrown.
        /// </summary>
        public string QBAddCustomer(string CustomerFullName, int contactId, int customerId, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            string returnValue = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerAddRq");
                inner.AppendChild(inner1);

                XmlElement inner2 = doc.CreateElement("CustomerAdd");
                inner1.AppendChild(inner2);

                //'mp Required, maximum length = 41
                inner2.AppendChild(MakeSimpleElem(doc, "Name", Common.Truncate(CustomerFullName, 41)));

                //'sp Optional 
                inner2.AppendChild(MakeSimpleElem(doc, "IsActive", (1).ToString()));

                //'sp Optional maximum length = 41
                if (!string.IsNullOrEmpty(CustomerFullName))
                    inner2.AppendChild(MakeSimpleElem(doc, "CompanyName", Common.Truncate(CustomerFullName, 41)));

                string rqBuilder = doc.OuterXml;

                string response = QBConnection.ProcessRequest(rqBuilder);

                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(response);
                XmlNodeList nodeList = tempDoc.GetElementsByTagName("CustomerAddRs");
                if (nodeList.Count == 1)
                {
                    XmlNode node = nodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;

                    // A negative code falls through and returns the empty string.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        // 3140 is compared as text and returns the empty string at once, with no
                        // log entry or progress message.
                        if (statusCode == "3140")
                        {
                            return returnValue;
                        }
                        else if (Convert.ToInt32(statusCode) == 3100)
                        {
                            //First Try
                            //Update Id for Customer in QuickBooks
                            MdlCustomer itemCustomer = GetCustomerListID(CustomerFullName);
                            // After 3100, a matching customer has its ListID passed to the donor
                            // or customer update.
                            if (itemCustomer != null)
                            {
                                log.SyncDetail += Environment.NewLine + "Customer Name already used in QuickBooks, Updating its Id";

                                if (contactId > 0)
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateDonorQBListID(Common.Settings.MasjidKey, contactId, itemCustomer.ListID);
                                }
                                else
                                {
                                    BradavoCustom bradavoCustom = new BradavoCustom();
                                    bradavoCustom.UpdateCustomerQBListID(Common.Settings.MasjidKey, customerId, itemCustomer.ListID);
                                }
                            }
                            else
                            {
                                log.SyncDetail += Environment.NewLine + "Customer Name already used in some other entity in QuickBooks";

                                //Second Try
                                //Add Id with customer name 
                                string postFix = "";
                                // The retry here is guarded by the name's own suffix rather than a
                                // postfix parameter, since this overload takes none.
                                if (contactId > 0)
                                {
                                    postFix = contactId.ToString();
                                }
                                else
                                {
                                    postFix = customerId.ToString();
                                }
                                // For example, "Jane Doe" with customer 57 becomes "Jane Doe 57".
                                // A 41-character name is cut to 41 - 2 - 1 = 38 characters before
                                // " 57" is added. A name that already ends with the postfix is
                                // the retry itself, so it is not retried again.
                                if (!CustomerFullName.EndsWith(" " + postFix))
                                {
                                    string newName = Common.Truncate(CustomerFullName, 41 - postFix.Length - 1) + " " + postFix;
                                    newName = Common.Truncate(newName.Trim(), 41);

                                    log.SyncDetail += Environment.NewLine + "Customer Name changed to " + newName;

                                    // The recursive call's ListID becomes this call's result. If
                                    // it is empty, or no retry ran because the name already ended
                                    // with the postfix, the error below is reported.
                                    returnValue = QBAddCustomer(newName, contactId, customerId, bgWorker, log);
                                }
                                if (string.IsNullOrEmpty(returnValue))
                                {
                                    bgWorker.ReportProgress(0, "Error! Adding in Customer");
                                    log.SyncDetail += Environment.NewLine + "Error! Adding in Customer";
                                }
                            }
                        }
                        else
                        {
                            // Covers code 0 and every other non-negative code except 3100 and
                            // 3140. Each CustomerRet overwrites returnValue, so the last ListID
                            // wins, and a reply with none leaves the empty string.
                            XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                            for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                            {
                                XmlNode tempNode = tempCustomerRetList.Item(i);
                                string ListID = tempNode.SelectSingleNode("./ListID").InnerText;
                                returnValue = ListID;
                            }
                        }
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Export
        /// <summary>
        /// Queries every customer, with no filter or IncludeRetElement, and turns each returned
        /// CustomerRet into a CsvExport row while driving pgBar. Fields that fail the Common
        /// validators are blanked or replaced by a default, and records whose first or last name
        /// fails isValidName are dropped. Errors propagate to the caller. A reply without exactly
        /// one CustomerQueryRs, or with a negative code, returns a CsvExport with no rows added.
        /// </summary>
        public CsvExport ExportCustomer(ProgressBar pgBar)
        {
            CsvExport returnValue = new CsvExport();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                inner.SetAttribute("onError", "stopOnError");
                XmlElement inner1 = doc.CreateElement("CustomerQueryRq");
                inner.AppendChild(inner1);

                //' Execute the query and obtain a response

                string queryRq = doc.OuterXml;
                string responseStr = QBConnection.ProcessRequest(queryRq);

                //' Parse the response XML string into an XmlDocument
                XmlDocument rspxmldoc = new XmlDocument();
                rspxmldoc.LoadXml(responseStr);

                XmlNodeList custNodeList = rspxmldoc.GetElementsByTagName("CustomerQueryRs");
                if (custNodeList.Count == 1)
                {
                    XmlNode node = custNodeList.Item(0);
                    XmlAttributeCollection attributes = node.Attributes;
                    string statusCode = attributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = attributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = attributes.GetNamedItem("statusMessage").Value;
                    // The response status, severity and message go to the application log before
                    // the code is checked, so failures and warnings both leave a record.
                    Common.ApplicationLog(node.Name + " - " + statusCode, statusMessage, statusSeverity);
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        XmlNodeList tempCustomerRetList = node.SelectNodes("//CustomerRet");
                        // Maximum equals the number of records returned. PerformStep runs at the
                        // top of each pass, before the check that may skip the record, so the bar
                        // advances for dropped records too.
                        pgBar.Maximum = tempCustomerRetList.Count;

                        for (int i = 0; i <= tempCustomerRetList.Count - 1; i++)
                        {
                            pgBar.PerformStep();
                            XmlNode tempNode = tempCustomerRetList.Item(i);

                            //Get Data
                            string FirstName = string.Empty;
                            if (tempNode.SelectSingleNode("./FirstName") != null)
                            {
                                FirstName = tempNode.SelectSingleNode("./FirstName").InnerText;
                            }

                            string LastName = string.Empty;
                            if (tempNode.SelectSingleNode("./LastName") != null)
                            {
                                LastName = tempNode.SelectSingleNode("./LastName").InnerText;
                            }
                            // When both names are empty, FirstName takes the customer's Name, and
                            // then each empty name copies the other. A record with only LastName
                            // "Smith" exports as Smith, Smith; one with neither name and Name
                            // "Acme Co" exports as Acme Co, Acme Co.
                            if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName))
                                FirstName = tempNode.SelectSingleNode("./Name").InnerText;

                            FirstName = string.IsNullOrEmpty(FirstName) ? LastName : FirstName;
                            LastName = string.IsNullOrEmpty(LastName) ? FirstName : LastName;

                            string companyName = string.Empty;
                            if (tempNode.SelectSingleNode("./CompanyName") != null)
                            {
                                companyName = tempNode.SelectSingleNode("./CompanyName").InnerText;
                            }

                            // Name is read without a null check, so a CustomerRet lacking it
                            // throws and the whole export ends with that exception.
                            string displayName = tempNode.SelectSingleNode("./Name").InnerText;


                            string Address1 = string.Empty;
                            string Address2 = string.Empty;
                            string City = string.Empty;
                            string State = string.Empty;
                            string ZipCode = string.Empty;
                            string Country = string.Empty;
                            // Only BillAddress is read, Country included, and ShipAddress is
                            // ignored. Each field stays empty when its element is absent.
                            XmlNode tempBillAdrNode = tempNode.SelectSingleNode("./BillAddress");
                            if (tempBillAdrNode != null)
                            {
                                if (tempNode.SelectSingleNode("./BillAddress/Addr1") != null)
                                {
                                    Address1 = tempNode.SelectSingleNode("./BillAddress/Addr1").InnerText;
                                }
                                if (tempNode.SelectSingleNode("./BillAddress/Addr2") != null)
                                {
                                    Address2 = tempNode.SelectSingleNode("./BillAddress/Addr2").InnerText;
                                }
                                if (tempNode.SelectSingleNode("./BillAddress/City") != null)
                                {
                                    City = tempNode.SelectSingleNode("./BillAddress/City").InnerText;
                                }
                                if (tempNode.SelectSingleNode("./BillAddress/PostalCode") != null)
                                {
                                    ZipCode = tempNode.SelectSingleNode("./BillAddress/PostalCode").InnerText;
                                }
                                if (tempNode.SelectSingleNode("./BillAddress/State") != null)
                                {
                                    State = tempNode.SelectSingleNode("./BillAddress/State").InnerText;
                                }
                                if (tempNode.SelectSingleNode("./BillAddress/Country") != null)
                                {
                                    Country = tempNode.SelectSingleNode("./BillAddress/Country").InnerText;
                                }
                            }

                            // Phone starts as the fixed string "(111-111-1111)" and is replaced
                            // only when a Phone element exists. AltPhone fills the Cell column.
                            string Phone = "(111-111-1111)";
                            string Cell = string.Empty;
                            if (tempNode.SelectSingleNode("./Phone") != null)
                            {
                                Phone = tempNode.SelectSingleNode("./Phone").InnerText;
                            }
                            if (tempNode.SelectSingleNode("./AltPhone") != null)
                            {
                                Cell = tempNode.SelectSingleNode("./AltPhone").InnerText;
                            }
                            string EmailAddress = string.Empty;
                            if (tempNode.SelectSingleNode("./Email") != null)
                            {
                                EmailAddress = tempNode.SelectSingleNode("./Email").InnerText;
                            }
                            // The check runs after the fallbacks above, so a record is dropped
                            // only when a name, possibly copied or taken from Name, still fails
                            // isValidName.
                            if (!Common.isValidName(FirstName) || !Common.isValidName(LastName))
                            {
                                continue;
                            }

                            //Add to Row
                            returnValue.AddRow();
                            returnValue["First Name"] = FirstName;
                            returnValue["Last Name"] = LastName;
                            returnValue["Spouse First Name"] = "";
                            returnValue["Spouse Last Name"] = "";
                            returnValue["Company Name"] = Common.isValidName(companyName) ? companyName : "";
                            returnValue["Display As"] = Common.isValidName(displayName) ? displayName : "";
                            returnValue["Address1"] = Common.isValidAddress(Address1) ? Address1 : "";
                            returnValue["Address2"] = Common.isValidAddress(Address2) ? Address2 : "";
                            returnValue["City"] = Common.isValidCity(City) ? City : "";
                            returnValue["Zipcode"] = Common.isValidZipCode(ZipCode) ? ZipCode : "";
                            returnValue["State"] = Common.isValidStateCountry(State) ? State : "";
                            returnValue["Country"] = Common.isValidStateCountry(Country) ? Country : "";
                            // An invalid Phone is replaced by the same fixed default string rather
                            // than left empty, whereas an invalid Cell becomes empty.
                            returnValue["Phone"] = Common.isValidPhone(Phone) ? Phone : "(111-111-1111)";
                            returnValue["Cell"] = Common.isValidPhone(Cell) ? Cell : "";
                            returnValue["Email"] = Common.isValidEmail(EmailAddress) ? EmailAddress : "";
                            // ListID is read without a null check and links each row back to its
                            // customer record.
                            returnValue["QB Customer ID"] = tempNode.SelectSingleNode("./ListID").InnerText;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;
        }
        #endregion
    }
}
