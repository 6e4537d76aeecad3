/*
 * Builds qbXML requests that add, modify, look up and export QuickBooks vendors, sends each one
 * through QBConnection.ProcessRequest, and reads the single response element back for its
 * statusCode attribute. The two add methods start from a web-service vendor or bill and turn
 * display_as into a name capped at 41 characters. On status 3100 they either adopt the QuickBooks
 * vendor found under that name or retry once with the vendor id appended. Both record the
 * resulting ListID through UpdateVendorQBListID, and on an adopted vendor the vendor add path also
 * calls the modify method with the EditSequence from the lookup. The vendor add and modify methods
 * catch their own exceptions and write them into the shared transaction log, while the lookup,
 * bill add and export methods rethrow to their caller.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Declares no fields: every method builds and parses its own XmlDocument, so an instance
    /// carries nothing from one call to the next and calls may come in any order.
    /// </summary>
    public class Vendors
    {
        /// <summary>
        /// Creates an element owned by doc with tagVal as its single text child but does not attach
        /// it, so the caller must append it. Because the text goes through InnerText, characters
        /// such as &amp; and &lt; are escaped when the document is serialized.
        /// </summary>
        XmlElement MakeSimpleElem(XmlDocument doc, String tagName, String tagVal)
        {
            XmlElement elem = doc.CreateElement(tagName);
            elem.InnerText = tagVal;
            return elem;
        }

        /// <summary>
        /// Returns true when status 0 comes back and a VendorRet is read, or when status 3100 leads
        /// to an adopted vendor or a successful retry; otherwise false. A null pNamePostFix throws
        /// on its Length inside the try, so it ends in the catch as UnkownFailed and returns false.
        /// </summary>
        public bool QBAddVendor(WebService.Vendor pVendor, string pNamePostFix, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool blnSuccess = false;
            try
            {
                string strVendorName = pVendor.display_as;
                // Worked example: postfix "57" has length 2, so display_as is limited to 41 - 2 -
                // 1 = 38 characters, and " 57" then brings the name to at most 41. An empty
                // postfix leaves display_as whole until the next line.
                if (pNamePostFix.Length > 0)
                    strVendorName = Common.Truncate(pVendor.display_as, 41 - pNamePostFix.Length - 1) + " " + pNamePostFix;

                // The trimmed, capped name is reused as Name, as Addr1, as the lookup key after
                // status 3100 and as QBRefNumber, so a change here changes all four.
                strVendorName = Common.Truncate(strVendorName.Trim(), 41);

                //^^^^^^^^^ QuickBooks Request XML
                XmlDocument xmldoc = new XmlDocument();
                // The XML declaration and the qbxml processing instruction, which names the schema
                // version QuickBooks parses against, must come before the QBXML root. That is why
                // they are appended to the document first.
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // With stopOnError QuickBooks skips any later requests in the same message set
                // after one fails. Here each set holds a single request.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement VendorAddRq = xmldoc.CreateElement("VendorAddRq");
                qbXMLMsgsRq.AppendChild(VendorAddRq);
                XmlElement VendorAdd = xmldoc.CreateElement("VendorAdd");
                VendorAddRq.AppendChild(VendorAdd);
                // Children are appended in the order the qbXML schema lists them for VendorAdd,
                // and QuickBooks rejects elements out of sequence. A new field must therefore be
                // inserted at its schema position, not simply appended last.
                VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Name", Common.Truncate(strVendorName, 41)));

                // Only the exact, case-sensitive text "ACTIVE" gives "1". Any other status,
                // including null, sends "0" and creates the vendor as inactive.
                VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "IsActive", (pVendor.status == "ACTIVE" ? 1 : 0).ToString()));
                // Optional fields are left out entirely when null or empty, so QuickBooks receives
                // no empty elements for them.
                if (!string.IsNullOrEmpty(pVendor.company_name)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "CompanyName", Common.Truncate(pVendor.company_name, 41)));

                if (!string.IsNullOrEmpty(pVendor.first_name)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "FirstName", Common.Truncate(pVendor.first_name, 25)));
                if (!string.IsNullOrEmpty(pVendor.last_name)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "LastName", Common.Truncate(pVendor.last_name, 25)));

                // VendorAddress is always sent because Addr1 always gets the vendor name. The
                // web-service address1 and address2 therefore move down to Addr2 and Addr3.
                XmlElement BillingAddress = xmldoc.CreateElement("VendorAddress");
                VendorAdd.AppendChild(BillingAddress);

                BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(strVendorName, 41)));
                if (!string.IsNullOrEmpty(pVendor.address1)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pVendor.address1, 41)));
                if (!string.IsNullOrEmpty(pVendor.address2)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr3", Common.Truncate(pVendor.address2, 41)));
                if (!string.IsNullOrEmpty(pVendor.city)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pVendor.city, 31)));
                if (!string.IsNullOrEmpty(pVendor.state)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pVendor.state, 21)));
                if (!string.IsNullOrEmpty(pVendor.zipcode)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pVendor.zipcode, 13)));
                if (!string.IsNullOrEmpty(pVendor.country)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Country", Common.Truncate(pVendor.country, 31)));

                if (!string.IsNullOrEmpty(pVendor.phone)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Phone", Common.Truncate(pVendor.phone, 21)));
                if (!string.IsNullOrEmpty(pVendor.contact_number)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "AltPhone", Common.Truncate(pVendor.contact_number, 21)));
                if (!string.IsNullOrEmpty(pVendor.fax)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Fax", Common.Truncate(pVendor.fax, 21)));
                // Email is the one text field sent without a length cap.
                if (!string.IsNullOrEmpty(pVendor.email)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Email", pVendor.email));
                if (!string.IsNullOrEmpty(pVendor.contact_name)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Contact", Common.Truncate(pVendor.contact_name, 41)));

                String strQBRequest = xmldoc.OuterXml;

                // The call returns the raw response text. Any exception it throws lands in this
                // method's catch and is logged as UnkownFailed.
                String strVendorQBAddResponse = QBConnection.ProcessRequest(strQBRequest);

                //vvvvvvvvv  QuickBooks Response XML
                XmlDocument resXmldoc = new XmlDocument();
                // A malformed response makes LoadXml throw, which is handled by the same catch.
                resXmldoc.LoadXml(strVendorQBAddResponse);

                // Only a response with exactly one VendorAddRs is examined. With zero or several,
                // the method returns false without touching the log.
                XmlNodeList VendorAddRsNodeList = resXmldoc.GetElementsByTagName("VendorAddRs");
                //Check status code of response, for error
                if (VendorAddRsNodeList.Count == 1)
                {
                    XmlNode resultNode = VendorAddRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = resultNode.Attributes;

                    // GetNamedItem returns null when an attribute is missing, and reading Value
                    // then throws, so a response lacking any of the three status attributes ends
                    // in the catch.
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // A negative code skips every branch and returns false with the log unchanged.
                    // For non-negative codes Failed is written first, so any branch that does not
                    // reach the success block leaves the log marked Failed.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;

                        // Per the marker comment, 3100 is handled as a name already in use. The
                        // lookup uses the same strVendorName that was sent, postfix included.
                        if (Convert.ToInt32(statusCode) == 3100)
                        {// duplicate name 
                            // GetVendorListID returns null when no vendor has that name and
                            // rethrows its own exceptions, which then reach this method's catch.
                            MdlVendor objVendor = GetVendorListID(strVendorName);
                            if (objVendor != null)
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name already used in QuickBooks, Updating its Id";
                                bgWorker.ReportProgress(0, "Vendor Name already used in QuickBooks, Updating its Id....");
                                BradavoCustom BradavoObj = new BradavoCustom();
                                // The back end links vendor_id to the existing vendor's ListID,
                                // keyed by Common.Settings.MasjidKey. The log status at this point
                                // is still Failed, and only QBModVendor can change it.
                                BradavoObj.UpdateVendorQBListID(Common.Settings.MasjidKey, pVendor.vendor_id, objVendor.ListID);
                                blnSuccess = true;
                                // qb_list_id has to be set before QBModVendor runs, because that
                                // method reads it for the ListID element it sends along with the
                                // lookup's EditSequence.
                                pVendor.qb_list_id = objVendor.ListID;
                                // The result of the modify call is not used here. blnSuccess stays true
                                // even if the update fails, but the log and progress messages
                                // still show that update's outcome.
                                QBModVendor(pVendor, objVendor.EditSequence, bgWorker, log);
                            }
                            else
                            {
                                // A null lookup means no vendor has this name. The message records
                                // it as used by some other kind of QuickBooks record.
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name already used in some other entity in QuickBooks";
                                bgWorker.ReportProgress(0, "Vendor Name already used in some other entity in QuickBooks");
                                // Only a first attempt, one made without a postfix, may retry.
                                // This bounds the recursion: the retry passes vendor_id's text as
                                // postfix, so a second 3100 without a vendor match falls into the
                                // else branch below, as long as that text is not empty.
                                if (string.IsNullOrEmpty(pNamePostFix))
                                {
                                    // strNewVendorName feeds only the log and progress text. The
                                    // name actually sent is built by the recursive call from
                                    // display_as and the postfix. Example: display_as "Acme" with
                                    // vendor_id 57 gives "Acme 57".
                                    string strNewVendorName = pVendor.display_as + " " + pVendor.vendor_id;
                                    strNewVendorName = Common.Truncate(strNewVendorName.Trim(), 41);
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name changed to " + strNewVendorName;
                                    bgWorker.ReportProgress(0, "Vendor Name changed to " + strNewVendorName);
                                    // The recursive call writes into the same log, so on return
                                    // its status, QBId and detail lines replace or extend the
                                    // Failed entries set here.
                                    blnSuccess = this.QBAddVendor(pVendor, pVendor.vendor_id.ToString(), bgWorker, log);
                                    if (!blnSuccess)
                                    {
                                        bgWorker.ReportProgress(0, "Error! Adding in Vendor");
                                    }
                                }
                                else
                                {
                                    // A call that already carried a postfix does not retry again.
                                    // It returns false with the log left as Failed.
                                    bgWorker.ReportProgress(0, "Error! Adding in Vendor");
                                }
                            }

                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The leading // makes the XPath search the whole response document
                            // rather than only resultNode. A single VendorAdd returns one
                            // VendorRet, and each VendorRet found would overwrite the same log
                            // fields.
                            XmlNodeList resNodeList = resultNode.SelectNodes("//VendorRet");
                            for (int i = 0; i < resNodeList.Count; i++)
                            {
                                XmlNode resNode = resNodeList.Item(i);
                                // A missing ListID, Name, TimeModified or EditSequence child makes
                                // SelectSingleNode return null and the InnerText read throw.
                                // Convert.ToDateTime also throws on unparseable text. Either way
                                // the method ends in the catch.
                                String ListID = resNode.SelectSingleNode("./ListID").InnerText;
                                String qbObjName = resNode.SelectSingleNode("./Name").InnerText;
                                DateTime qbTimeModified = Convert.ToDateTime(resNode.SelectSingleNode("./TimeModified").InnerText);
                                String qbEditSequence = resNode.SelectSingleNode("./EditSequence").InnerText;

                                BradavoCustom BradavoObj = new BradavoCustom();
                                // Stores the new ListID against vendor_id in the back end before
                                // the log is marked Success.
                                BradavoObj.UpdateVendorQBListID(Common.Settings.MasjidKey, pVendor.vendor_id, ListID);         
                                log.QBId = ListID;
                                log.IsEdit = false;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                log.StatusDesc = "Vendor Added";
                                // QBRefNumber records the name that was sent, not the Name
                                // QuickBooks returned.
                                log.QBRefNumber = strVendorName;
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor added Successfully";
                                bgWorker.ReportProgress(0, "Vendor added Successfully");

                                blnSuccess = true;
                            }
                        }
                        else
                        {
                            // Any other non-negative code, such as a warning or another error,
                            // adds QuickBooks' message to the detail and progress. The log stays
                            // Failed and the method returns false.
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);

                            blnSuccess = false;
                        }
                    }
                }

                return blnSuccess;
            }
            catch (Exception ex)
            {
                // Every exception raised in the try, including those from the lookup, the back-end
                // update and nested add calls, is reported, written to the application log, and
                // recorded in the transaction log as UnkownFailed.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");

                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail = log.SyncDetail + Environment.NewLine + ex.Message;

            }
            // Returns whatever blnSuccess held when the exception occurred.
            return blnSuccess;
        }

        /// <summary>
        /// Sends a VendorMod for pVendor.qb_list_id using QBEditSequence, which must be the
        /// vendor's current edit sequence, for example from GetVendorListID or
        /// GetVendorEditSequence. No Name element is sent, so the QuickBooks vendor name stays as
        /// it is, and display_as reaches only Addr1. Returns true only on status 0 with a VendorRet
        /// read.
        /// </summary>
        public bool QBModVendor(WebService.Vendor pVendor, string QBEditSequence, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool blnSuccess = false;
            try
            {
                string strVendorName = pVendor.display_as;
                // No postfix is applied here. Addr1 gets the trimmed display_as, capped at 41.
                strVendorName = Common.Truncate(strVendorName.Trim(), 41);
                //^^^^^^^^^ QuickBooks Request XML
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement VendorModRq = xmldoc.CreateElement("VendorModRq");
                qbXMLMsgsRq.AppendChild(VendorModRq);
                XmlElement VendorMod = xmldoc.CreateElement("VendorMod");
                VendorModRq.AppendChild(VendorMod);

                // ListID and EditSequence head VendorMod, as the schema requires. QuickBooks
                // compares the EditSequence with its own, and a stale value yields a non-zero
                // status that lands in the else branch below.
                VendorMod.AppendChild(MakeSimpleElem(xmldoc, "ListID", pVendor.qb_list_id));
                VendorMod.AppendChild(MakeSimpleElem(xmldoc, "EditSequence", QBEditSequence));
                // IsActive is always sent, so a web-service status other than "ACTIVE" makes the
                // QuickBooks vendor inactive on every modify.
                VendorMod.AppendChild(MakeSimpleElem(xmldoc, "IsActive", (pVendor.status == "ACTIVE" ? 1 : 0).ToString()));

                // Optional fields that are empty are left out. A qbXML modify leaves omitted
                // fields unchanged, so clearing a value in the web service does not clear it in
                // QuickBooks.
                if (!string.IsNullOrEmpty(pVendor.company_name)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "CompanyName", Common.Truncate(pVendor.company_name, 41)));

                if (!string.IsNullOrEmpty(pVendor.first_name)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "FirstName", Common.Truncate(pVendor.first_name, 25)));
                if (!string.IsNullOrEmpty(pVendor.last_name)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "LastName", Common.Truncate(pVendor.last_name, 25)));

                XmlElement BillingAddress = xmldoc.CreateElement("VendorAddress");
                VendorMod.AppendChild(BillingAddress);

                BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(strVendorName, 41)));
                if (!string.IsNullOrEmpty(pVendor.address1)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pVendor.address1, 41)));
                if (!string.IsNullOrEmpty(pVendor.address2)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr3", Common.Truncate(pVendor.address2, 41)));
                if (!string.IsNullOrEmpty(pVendor.city)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pVendor.city, 31)));
                if (!string.IsNullOrEmpty(pVendor.state)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pVendor.state, 21)));
                if (!string.IsNullOrEmpty(pVendor.zipcode)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pVendor.zipcode, 13)));
                if (!string.IsNullOrEmpty(pVendor.country)) BillingAddress.AppendChild(MakeSimpleElem(xmldoc, "Country", Common.Truncate(pVendor.country, 31)));

                if (!string.IsNullOrEmpty(pVendor.phone)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "Phone", Common.Truncate(pVendor.phone, 21)));
                if (!string.IsNullOrEmpty(pVendor.contact_number)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "AltPhone", Common.Truncate(pVendor.contact_number, 21)));
                if (!string.IsNullOrEmpty(pVendor.fax)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "Fax", Common.Truncate(pVendor.fax, 21)));
                if (!string.IsNullOrEmpty(pVendor.email)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "Email", pVendor.email));
                if (!string.IsNullOrEmpty(pVendor.contact_name)) VendorMod.AppendChild(MakeSimpleElem(xmldoc, "Contact", Common.Truncate(pVendor.contact_name, 41)));

                String strQBRequest = xmldoc.OuterXml;

                String strVendorResponse = QBConnection.ProcessRequest(strQBRequest);

                //vvvvvvvvv  QuickBooks Response XML
                XmlDocument resXmldoc = new XmlDocument();
                resXmldoc.LoadXml(strVendorResponse);

                // As in the add method, only a response with exactly one VendorModRs is examined.
                // Anything else returns false with the log unchanged.
                XmlNodeList VendorModRsNodeList = resXmldoc.GetElementsByTagName("VendorModRs");
                //Check status code of response, for error
                if (VendorModRsNodeList.Count == 1)
                {
                    XmlNode resultNode = VendorModRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = resultNode.Attributes;

                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // A negative code returns false with the log unchanged. Failed is set before
                    // branching, and only the status 0 block overwrites it with Success.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                        log.StatusDesc = statusMessage;

                        if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The // path searches the whole response. Each VendorRet found
                            // rewrites the same log fields, and a missing child element throws
                            // into the catch.
                            XmlNodeList resNodeList = resultNode.SelectNodes("//VendorRet");
                            for (int i = 0; i < resNodeList.Count; i++)
                            {
                                XmlNode resNode = resNodeList.Item(i);
                                String ListID = resNode.SelectSingleNode("./ListID").InnerText;
                                String qbObjName = resNode.SelectSingleNode("./Name").InnerText;
                                DateTime qbTimeModified = Convert.ToDateTime(resNode.SelectSingleNode("./TimeModified").InnerText);
                                String qbEditSequence = resNode.SelectSingleNode("./EditSequence").InnerText;

                                log.QBId = ListID;
                                log.IsEdit = true;
                                log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                                log.StatusDesc = "Vendor Updated";
                                // Unlike the add method, QBRefNumber here takes the Name returned
                                // by QuickBooks.
                                log.QBRefNumber = qbObjName;
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Updated Successfully";
                                bgWorker.ReportProgress(0, "Vendor Updated Successfully");

                                blnSuccess = true;
                            }
                        }
                        else
                        {
                            // Any non-zero, non-negative code, such as an EditSequence mismatch,
                            // adds QuickBooks' message to the detail and progress. The log stays
                            // Failed.
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, statusMessage);

                            blnSuccess = false;
                        }
                    }
                }

                return blnSuccess;
            }
            catch (Exception ex)
            {
                // Same handling as the add method's catch: the exception is reported, written to
                // the application log, and recorded as UnkownFailed. The method then returns
                // false.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");

                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail = log.SyncDetail + Environment.NewLine + ex.Message;
            }

            return blnSuccess;
        }

        /// <summary>
        /// Queries the vendor with this ListID and returns its current EditSequence. Returns an
        /// empty string when the response does not hold exactly one VendorQueryRs, when the status
        /// is negative, or when no VendorRet comes back. Exceptions are rethrown to the caller.
        /// </summary>
        public String GetVendorEditSequence(string ListID)
        {
            String retVendorEditSequence="";
            try
            {
                //^^^^^^^^^ QuickBooks Request XML
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement VendorQueryRq = xmldoc.CreateElement("VendorQueryRq");
                qbXMLMsgsRq.AppendChild(VendorQueryRq);
                VendorQueryRq.AppendChild(MakeSimpleElem(xmldoc, "ListID", ListID));
                // The IncludeRetElement entries tell QuickBooks to return only ListID and
                // EditSequence, so each VendorRet in this response carries no other fields.
                VendorQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "ListID"));
                VendorQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "EditSequence"));

                String strQBRequest = xmldoc.OuterXml;
                String strVendorResponse = QBConnection.ProcessRequest(strQBRequest);

                //vvvvvvvvv  QuickBooks Response XML
                XmlDocument resXmldoc = new XmlDocument();
                resXmldoc.LoadXml(strVendorResponse);

                XmlNodeList VendorQueryRsNodeList = resXmldoc.GetElementsByTagName("VendorQueryRs");
                //Check status code of response, for error
                if (VendorQueryRsNodeList.Count == 1)
                {
                    XmlNode resultNode = VendorQueryRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = resultNode.Attributes;

                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // Non-negative codes include warnings such as a query that matched nothing. In
                    // that case the loop finds no VendorRet and the empty string is returned.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        XmlNodeList resNodeList = resultNode.SelectNodes("//VendorRet");
                        for (int i = 0; i < resNodeList.Count; i++)
                        {
                            XmlNode resNode = resNodeList.Item(i);
                            // A VendorRet without an EditSequence child makes this line throw, and
                            // the exception goes on to the caller.
                            retVendorEditSequence = resNode.SelectSingleNode("./EditSequence").InnerText;
                            // Returns on the first VendorRet, so the loop never goes past its
                            // first pass.
                            return retVendorEditSequence;
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            return retVendorEditSequence;
        }

        /// <summary>
        /// Looks a vendor up by FullName and returns its ListID and EditSequence, or null when the
        /// response is not a single VendorQueryRs, the status is negative, or nothing matches. Both
        /// add methods call this after status 3100 with the exact name they sent. Exceptions are
        /// rethrown.
        /// </summary>
        public MdlVendor GetVendorListID(string FullName)
        {
            MdlVendor objVendor = null;
            try
            {
                //^^^^^^^^^ QuickBooks Request XML
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement VendorQueryRq = xmldoc.CreateElement("VendorQueryRq");
                qbXMLMsgsRq.AppendChild(VendorQueryRq);
                VendorQueryRq.AppendChild(MakeSimpleElem(xmldoc, "FullName", FullName));
                VendorQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "ListID"));
                // IncludeRetElement limits the returned VendorRet to the two fields copied into
                // MdlVendor.
                VendorQueryRq.AppendChild(MakeSimpleElem(xmldoc, "IncludeRetElement", "EditSequence"));

                String strQBRequest = xmldoc.OuterXml;
                String strVendorResponse = QBConnection.ProcessRequest(strQBRequest);

                //vvvvvvvvv  QuickBooks Response XML
                XmlDocument resXmldoc = new XmlDocument();
                resXmldoc.LoadXml(strVendorResponse);

                XmlNodeList VendorQueryRsNodeList = resXmldoc.GetElementsByTagName("VendorQueryRs");
                //Check status code of response, for error
                if (VendorQueryRsNodeList.Count == 1)
                {
                    XmlNode resultNode = VendorQueryRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = resultNode.Attributes;

                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        XmlNodeList resNodeList = resultNode.SelectNodes("//VendorRet");
                        for (int i = 0; i < resNodeList.Count; i++)
                        {
                            // The MdlVendor is created only once a VendorRet exists, so a null
                            // return always means no record was read.
                            objVendor = new MdlVendor();
                            XmlNode resNode = resNodeList.Item(i);
                            objVendor.ListID = resNode.SelectSingleNode("./ListID").InnerText;
                            objVendor.EditSequence = resNode.SelectSingleNode("./EditSequence").InnerText;
                            return objVendor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objVendor;
        }

        /// <summary>
        /// Adds a vendor built from a bill's contact fields. It follows the same retry rules as the
        /// vendor overload but with these differences: IsActive is always sent as 1, CompanyName is
        /// set to the vendor name, address1 goes into Addr1, and no country, fax, alternate phone
        /// or contact is sent. On success it writes the QuickBooks ListID and name back into pBill.
        /// The log status is touched only on an unhandled error code, and exceptions are rethrown.
        /// </summary>
        public bool QBAddVendor( WebService.Bill pBill, string pNamePostFix, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            bool blnSuccess = false;
            try
            {
                // The name rule is the same as the vendor overload: display_as is cut to leave
                // room for one space and the postfix, then the name is trimmed and capped at 41
                // characters.
                string strVendorName = pBill.display_as;
                if (pNamePostFix.Length > 0)
                    strVendorName = Common.Truncate(pBill.display_as, 41 - pNamePostFix.Length - 1) + " " + pNamePostFix;
                strVendorName = Common.Truncate(strVendorName.Trim(), 41);

                //^^^^^^^^^ QuickBooks Request XML
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                XmlElement VendorAddRq = xmldoc.CreateElement("VendorAddRq");
                qbXMLMsgsRq.AppendChild(VendorAddRq);
                XmlElement VendorAdd = xmldoc.CreateElement("VendorAdd");
                VendorAddRq.AppendChild(VendorAdd);


                VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Name", Common.Truncate(strVendorName, 41)));                
                // The bill carries no status here, so the vendor is always created as active.
                VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "IsActive", (1).ToString()));
                // strVendorName is empty only when display_as was blank and no postfix was given.
                // In that case Name goes out empty and CompanyName is left out. A null display_as
                // with no postfix throws on Trim instead.
                if (!string.IsNullOrEmpty(strVendorName)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "CompanyName", Common.Truncate(strVendorName, 41)));
                if (!string.IsNullOrEmpty(pBill.first_name)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "FirstName", Common.Truncate(pBill.first_name, 25)));
                if (!string.IsNullOrEmpty(pBill.last_name)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "LastName", Common.Truncate(pBill.last_name, 25)));
                XmlElement VendorAddress = xmldoc.CreateElement("VendorAddress");
                VendorAdd.AppendChild(VendorAddress);
                // Unlike the vendor overload, the vendor name is not placed in the address.
                // address1 and address2 go straight to Addr1 and Addr2.
                if (!string.IsNullOrEmpty(pBill.address1)) VendorAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr1", Common.Truncate(pBill.address1, 41)));
                if (!string.IsNullOrEmpty(pBill.address2)) VendorAddress.AppendChild(MakeSimpleElem(xmldoc, "Addr2", Common.Truncate(pBill.address2, 41)));
                if (!string.IsNullOrEmpty(pBill.city)) VendorAddress.AppendChild(MakeSimpleElem(xmldoc, "City", Common.Truncate(pBill.city, 31)));
                if (!string.IsNullOrEmpty(pBill.state)) VendorAddress.AppendChild(MakeSimpleElem(xmldoc, "State", Common.Truncate(pBill.state, 21)));
                if (!string.IsNullOrEmpty(pBill.zipcode)) VendorAddress.AppendChild(MakeSimpleElem(xmldoc, "PostalCode", Common.Truncate(pBill.zipcode, 13)));

                if (!string.IsNullOrEmpty(pBill.phone)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Phone", Common.Truncate(pBill.phone, 21)));
                if (!string.IsNullOrEmpty(pBill.email)) VendorAdd.AppendChild(MakeSimpleElem(xmldoc, "Email", pBill.email));

                String strQBRequest = xmldoc.OuterXml;

                String strVendorQBAddResponse = QBConnection.ProcessRequest(strQBRequest);

                //vvvvvvvvv  QuickBooks Response XML
                XmlDocument resXmldoc = new XmlDocument();
                resXmldoc.LoadXml(strVendorQBAddResponse);

                XmlNodeList VendorAddRsNodeList = resXmldoc.GetElementsByTagName("VendorAddRs");
                //Check status code of response, for error
                if (VendorAddRsNodeList.Count == 1)
                {
                    XmlNode resultNode = VendorAddRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = resultNode.Attributes;

                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // No log status is written before branching here. A success therefore leaves
                    // StatusCode and StatusDesc as the caller had them and only appends to
                    // SyncDetail.
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        if (Convert.ToInt32(statusCode) == 3100)
                        {// duplicate name 
                            // The lookup uses the exact name sent, postfix included. An exception
                            // it throws propagates out of this method.
                            MdlVendor objVendor = this.GetVendorListID(strVendorName);

                            if (objVendor != null)
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name already used in QuickBooks, Updating its Id";
                                BradavoCustom BradavoObj = new BradavoCustom();
                                BradavoObj.UpdateVendorQBListID(Common.Settings.MasjidKey, pBill.vendor_id, objVendor.ListID);
                                blnSuccess = true;
                                // pBill leaves with the matched vendor's QuickBooks name and
                                // ListID. Unlike the vendor overload, no modify request follows,
                                // so the existing QuickBooks record keeps its fields.
                                pBill.display_as = strVendorName;
                                pBill.qb_vendor_id = objVendor.ListID;
                            }
                            else
                            {
                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name already used in some other entity in QuickBooks";
                                // Only a first attempt without a postfix retries, and the retry
                                // passes vendor_id's text as postfix. A second 3100 without a
                                // match then ends in the else branch, as long as that text is not
                                // empty.
                                if (string.IsNullOrEmpty(pNamePostFix))
                                {                                    
                                    // This name is built only for the SyncDetail line. The retry
                                    // builds the name it sends itself. Example: display_as "Acme"
                                    // with vendor_id 57 gives "Acme 57".
                                    string strNewVendorName = pBill.display_as + " " + pBill.vendor_id;
                                    strNewVendorName = Common.Truncate(strNewVendorName.Trim(), 41);
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor Name changed to " + strNewVendorName;
                                    // On success the recursive call has already written
                                    // qb_vendor_id and display_as into the same pBill, so this
                                    // frame sets nothing more on it.
                                    blnSuccess = this.QBAddVendor(pBill, pBill.vendor_id.ToString(), bgWorker, log);
                                    if (!blnSuccess)
                                    {
                                        bgWorker.ReportProgress(0, "Error! Adding in Vendor");
                                        log.SyncDetail = log.SyncDetail + Environment.NewLine + "Error! Adding in Vendor";
                                    }
                                }
                                else
                                {
                                    bgWorker.ReportProgress(0, "Error! Adding in Vendor");
                                    log.SyncDetail = log.SyncDetail + Environment.NewLine + "Error! Adding in Vendor";
                                }
                            }
                            
                        }
                        else if (Convert.ToInt32(statusCode) == 0)
                        {
                            // The // path searches the whole response. A missing ListID, Name,
                            // TimeModified or EditSequence child, or an unparseable TimeModified,
                            // throws, and the exception is rethrown to the caller.
                            XmlNodeList resNodeList = resultNode.SelectNodes("//VendorRet");
                            for (int i = 0; i < resNodeList.Count; i++)
                            {
                                XmlNode resNode = resNodeList.Item(i);
                                String ListID = resNode.SelectSingleNode("./ListID").InnerText;
                                String qbObjName = resNode.SelectSingleNode("./Name").InnerText;
                                DateTime qbTimeModified = Convert.ToDateTime(resNode.SelectSingleNode("./TimeModified").InnerText);
                                String qbEditSequence = resNode.SelectSingleNode("./EditSequence").InnerText;

                                // The QuickBooks ListID and the Name QuickBooks stored are written
                                // back into pBill before the back-end link is made.
                                pBill.qb_vendor_id = ListID;
                                pBill.display_as = qbObjName;

                                BradavoCustom BradavoObj = new BradavoCustom();
                                BradavoObj.UpdateVendorQBListID(Common.Settings.MasjidKey, pBill.vendor_id, ListID);
                                blnSuccess = true;

                                log.SyncDetail = log.SyncDetail + Environment.NewLine + "Vendor added Successfully";
                            }
                        }
                        else
                        {
                            // Any non-zero code other than 3100 is the only case in this method
                            // that marks the log Failed. The method then returns false.
                            log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                            log.StatusDesc = statusMessage;
                            log.SyncDetail = log.SyncDetail + Environment.NewLine + statusMessage;
                            bgWorker.ReportProgress(0, "Error! Adding in Vendor");
                            bgWorker.ReportProgress(0, statusMessage);
                        }
                    }
                }

                return blnSuccess;
            }
            catch (Exception ex)
            {                
                // Exceptions go to the caller without being logged here. Any progress and detail
                // lines already written stay in place.
                throw ex;
            }
        }

        /// <summary>
        /// Fetches every vendor QuickBooks returns for an unfiltered query and turns each into one
        /// CSV row, advancing pgBar once per row. pgBar is a WinForms control updated directly, so
        /// this must run on the thread that owns it. Exceptions are rethrown.
        /// </summary>
        public CsvExport ExportVendor( ProgressBar pgBar)
        { 
            CsvExport retCsv = new CsvExport();
            try
            {
                //^^^^^^^^^ QuickBooks Request XML
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                xmldoc.AppendChild(xmldoc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement qbXML = xmldoc.CreateElement("QBXML");
                xmldoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = xmldoc.CreateElement("QBXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                XmlElement VendorQueryRq = xmldoc.CreateElement("VendorQueryRq");
                // The query has no filter or IncludeRetElement children, so QuickBooks applies its
                // default filters and returns full vendor records.
                qbXMLMsgsRq.AppendChild(VendorQueryRq);
                
                String strQBRequest = xmldoc.OuterXml;
                String strVendorResponse = QBConnection.ProcessRequest(strQBRequest);

                //vvvvvvvvv  QuickBooks Response XML
                XmlDocument resXmldoc = new XmlDocument();
                resXmldoc.LoadXml(strVendorResponse);

                XmlNodeList VendorQueryRsNodeList = resXmldoc.GetElementsByTagName("VendorQueryRs");
                //Check status code of response, for error
                if (VendorQueryRsNodeList.Count == 1)
                {
                    XmlNode resultNode = VendorQueryRsNodeList.Item(0);
                    XmlAttributeCollection rsAttributes = resultNode.Attributes;

                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // The response status is written to the application log on every export,
                    // whether or not it succeeded.
                    Common.ApplicationLog(resultNode.Name + " - " + statusCode, statusMessage, statusSeverity);
                    if (Convert.ToInt32(statusCode) >= 0)
                    {
                        XmlNodeList resNodeList = resultNode.SelectNodes("//VendorRet");
                        // Maximum becomes the number of vendors, and each PerformStep advances the
                        // bar by its Step. Value is not reset here, so the bar moves on from
                        // whatever value it already had.
                        pgBar.Maximum = resNodeList.Count;
                        for (int i = 0; i < resNodeList.Count; i++)
                        {
                            pgBar.PerformStep();
                            // Each row is started with AddRow before its columns are assigned.
                            retCsv.AddRow();
                            XmlNode resNode = resNodeList.Item(i);

                            // Every optional field is set to an empty string when absent. As a
                            // result, every row assigns the same 14 columns, whichever elements
                            // the vendor has.
                            if (resNode.SelectSingleNode("./FirstName") != null)
                            {
                                retCsv["first_name"] = resNode.SelectSingleNode("./FirstName").InnerText;
                            }
                            else retCsv["first_name"] = "";

                            if (resNode.SelectSingleNode("./LastName") != null)
                            {
                                retCsv["last_name"] = resNode.SelectSingleNode("./LastName").InnerText;
                            }
                            else retCsv["last_name"] = "";

                            if (resNode.SelectSingleNode("./CompanyName") != null)
                            {
                                retCsv["company_name"] = resNode.SelectSingleNode("./CompanyName").InnerText;
                            }
                            else retCsv["company_name"] = "";

                            // Name has no null check, so a VendorRet without one throws and ends
                            // the export.
                            retCsv["display_as"] = resNode.SelectSingleNode("./Name").InnerText;
                            
                            // When VendorAddress is absent, all six address columns are set to
                            // empty strings.
                            XmlNode VendorAddress = resNode.SelectSingleNode("./VendorAddress");
                            if (VendorAddress != null)
                            {
                                if (resNode.SelectSingleNode("./VendorAddress/Addr1") != null)
                                {
                                    // This column takes whatever QuickBooks holds in Addr1. For
                                    // vendors added by the vendor overload above, that is the
                                    // vendor name, and their street line sits in Addr2, which maps
                                    // to address2.
                                    retCsv["address1"] = resNode.SelectSingleNode("./VendorAddress/Addr1").InnerText;
                                }
                                else retCsv["address1"] = "";

                                if (resNode.SelectSingleNode("./VendorAddress/Addr2") != null)
                                {
                                    retCsv["address2"] = resNode.SelectSingleNode("./VendorAddress/Addr2").InnerText;
                                }
                                else retCsv["address2"] = "";

                                if (resNode.SelectSingleNode("./VendorAddress/City") != null)
                                {
                                    retCsv["city_name"] = resNode.SelectSingleNode("./VendorAddress/City").InnerText;
                                }
                                else retCsv["city_name"] = "";

                                if (resNode.SelectSingleNode("./VendorAddress/State") != null)
                                {
                                    retCsv["state"] = resNode.SelectSingleNode("./VendorAddress/State").InnerText;
                                }
                                else retCsv["state"] = "";

                                if (resNode.SelectSingleNode("./VendorAddress/PostalCode") != null)
                                {
                                    retCsv["zipcode"] = resNode.SelectSingleNode("./VendorAddress/PostalCode").InnerText;
                                }
                                else retCsv["zipcode"] = "";

                                if (resNode.SelectSingleNode("./VendorAddress/Country") != null)
                                {
                                    retCsv["country"] = resNode.SelectSingleNode("./VendorAddress/Country").InnerText;
                                }
                                else retCsv["country"] = "";
                            }
                            else
                            {
                                retCsv["address1"] = "";
                                retCsv["address2"] = "";
                                retCsv["city_name"] = "";
                                retCsv["zipcode"] = "";
                                retCsv["state"] = "";
                                retCsv["country"] = "";
                            }
                            if (resNode.SelectSingleNode("./Phone") != null)
                            {
                                retCsv["phone"] = resNode.SelectSingleNode("./Phone").InnerText;
                            }
                            else retCsv["phone"] = "";

                            if (resNode.SelectSingleNode("./Fax") != null)
                            {
                                retCsv["fax"] = resNode.SelectSingleNode("./Fax").InnerText;
                            }
                            else retCsv["fax"] = "";                          
                            if (resNode.SelectSingleNode("./Email") != null)
                            {
                                retCsv["email"] = resNode.SelectSingleNode("./Email").InnerText;
                            }
                            else retCsv["email"] = ""; 
                            
                            // ListID also has no null check. A record lacking it ends the export
                            // with an exception.
                            retCsv["qb_list_id"] = resNode.SelectSingleNode("./ListID").InnerText;
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows already built are lost, because the exception replaces the return value.
                throw ex;
            }

            // When the response is not a single VendorQueryRs or its status is negative, an empty
            // CsvExport with no rows is returned.
            return retCsv;
        }
    }
}
