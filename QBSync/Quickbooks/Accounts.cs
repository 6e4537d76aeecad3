/*
 * Works with the QuickBooks chart of accounts by building qbXML documents, sending them through
 * QBConnection.ProcessRequest and reading the status attributes of the response. AddAccount adds
 * one account and, when QuickBooks reports a missing parent, calls itself to add the parent path
 * one level up before retrying. ImportAccounts queries the accounts modified since a date and
 * hands each one to BradavoCustom.InsertUpDateAccount. Both report their progress through the
 * caller's BackgroundWorker, and AddAccount also appends to the log entry's SyncDetail.
 */
using System;
using System.ComponentModel;
using System.Xml;
using QBSync.WebService;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// The QuickBooks chart of accounts: adding a missing account, and sending the accounts to the
    /// service.
    /// </summary>
    public class Accounts
    {
        /// <summary>
        /// Adds the account under its parent (a colon path, empty for a top-level account); a
        /// missing parent is added first with the same type. Returns true when QuickBooks added it,
        /// so the caller can retry its request.
        /// </summary>
        public bool AddAccount(string name, string parentFullName, string accountType, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // The request is an XML declaration, the qbxml processing instruction with the
            // version, then QBXML, QBXMLMsgsRq, AccountAddRq and AccountAdd.
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
            XmlElement outer = doc.CreateElement("QBXML");
            doc.AppendChild(outer);
            XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
            outer.AppendChild(inner);
            // With stopOnError, QuickBooks stops at the first failing request in the message set;
            // here there is only one.
            inner.SetAttribute("onError", "stopOnError");
            XmlElement addRq = doc.CreateElement("AccountAddRq");
            inner.AppendChild(addRq);
            XmlElement add = doc.CreateElement("AccountAdd");
            addRq.AppendChild(add);

            //'mp Required, maximum length = 31
            add.AppendChild(doc.CreateElement("Name")).InnerText = Common.Truncate(name, 31);
            // A top-level account has no ParentRef element at all.
            if (!string.IsNullOrEmpty(parentFullName))
                add.AppendChild(doc.CreateElement("ParentRef")).AppendChild(doc.CreateElement("FullName")).InnerText = parentFullName;
            add.AppendChild(doc.CreateElement("AccountType")).InnerText = accountType;

            XmlDocument rsDoc = new XmlDocument();
            // AddAccount has no try/catch, so a failed request or malformed response reaches the
            // caller as an exception.
            rsDoc.LoadXml(QBConnection.ProcessRequest(doc.OuterXml));
            // Item(0) is null when the response has no AccountAddRs, and the attribute read on the
            // next line then throws.
            XmlNode node = rsDoc.GetElementsByTagName("AccountAddRs").Item(0);
            string statusCode = node.Attributes.GetNamedItem("statusCode").Value;
            string statusMessage = node.Attributes.GetNamedItem("statusMessage").Value;

            // QuickBooks uses status code "0" for success.
            if (statusCode == "0")
            {
                log.SyncDetail += Environment.NewLine + "Account added Successfully";
                bgWorker.ReportProgress(0, "Account added Successfully... " + name);
                return true;
            }
            // 3140 here means the parent account is missing.
            if (statusCode == "3140" && !string.IsNullOrEmpty(parentFullName))
            {
                // For example, adding "Power" under "Expenses:Utilities" gives colon 8, so
                // "Utilities" is added under "Expenses"; if that also reports 3140, "Expenses" is
                // added as a top-level account (colon -1, empty parent).
                int colon = parentFullName.LastIndexOf(':');
                log.SyncDetail += Environment.NewLine + "Adding Account... " + parentFullName;
                // The original add is retried only after the parent add returns true, so each
                // missing level is filled in from the top down.
                if (AddAccount(parentFullName.Substring(colon + 1), colon < 0 ? "" : parentFullName.Substring(0, colon), accountType, bgWorker, log))
                    return AddAccount(name, parentFullName, accountType, bgWorker, log);
                // If the parent cannot be added, the child is not retried; the parent's own error
                // has already been logged and reported.
                return false;
            }
            // Any other status, and 3140 for a top-level account, ends here with QuickBooks'
            // message in the log.
            log.SyncDetail += Environment.NewLine + statusMessage;
            bgWorker.ReportProgress(0, "Error! Adding Account... " + name);
            bgWorker.ReportProgress(0, statusMessage);
            return false;
        }

        /// <summary>
        /// Sends every QuickBooks account modified since fromModifiedDate (yyyy-MM-ddTHH:mm:ss) to
        /// the service, reporting each one. Failures are reported and logged, not thrown.
        /// </summary>
        public void ImportAccounts(string fromModifiedDate, BackgroundWorker bgWorker)
        {
            // Every exception, including a failed request or a missing element in an AccountRet,
            // is caught below, so one bad account stops the remaining ones.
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
                XmlElement queryRq = doc.CreateElement("AccountQueryRq");
                inner.AppendChild(queryRq);
                // FromModifiedDate limits the query to accounts changed since that time.
                queryRq.AppendChild(doc.CreateElement("FromModifiedDate")).InnerText = fromModifiedDate;

                XmlDocument rsDoc = new XmlDocument();
                rsDoc.LoadXml(QBConnection.ProcessRequest(doc.OuterXml));
                XmlNode node = rsDoc.GetElementsByTagName("AccountQueryRs").Item(0);
                string statusCode = node.Attributes.GetNamedItem("statusCode").Value;
                string statusSeverity = node.Attributes.GetNamedItem("statusSeverity").Value;
                string statusMessage = node.Attributes.GetNamedItem("statusMessage").Value;
                // The query status is written to the application log on success too, with the
                // severity as the entry type.
                Common.ApplicationLog(node.Name + " - " + statusCode, statusMessage, statusSeverity);

                XmlNodeList accountRetList = node.SelectNodes("./AccountRet");
                // An empty result reports a blank line and a notice, and sends nothing to the
                // service.
                if (accountRetList.Count == 0)
                {
                    bgWorker.ReportProgress(0, "");
                    bgWorker.ReportProgress(0, "There is no record to export");
                    return;
                }

                BradavoCustom bradavoCustom = new BradavoCustom();
                foreach (XmlNode accountRet in accountRetList)
                {
                    Account account = new Account();
                    // Common.Settings must already be loaded, or this line throws.
                    account.masjid_key = Common.Settings.MasjidKey;
                    account.qb_list_id = accountRet.SelectSingleNode("./ListID").InnerText;
                    account.account_name = accountRet.SelectSingleNode("./FullName").InnerText;
                    account.account_type = accountRet.SelectSingleNode("./AccountType").InnerText;
                    XmlNode number = accountRet.SelectSingleNode("./AccountNumber");
                    // AccountNumber is optional in the response, so a missing one is sent as "".
                    account.account_number = number == null ? "" : number.InnerText;

                    // Each account is sent as soon as it is read, so those sent before an
                    // exception stay sent.
                    bradavoCustom.InsertUpDateAccount(account);
                    bgWorker.ReportProgress(0, "Account exported: " + account.account_name);
                }
                bgWorker.ReportProgress(0, "");
                bgWorker.ReportProgress(0, accountRetList.Count + " record(s) exported successfully");
            }
            catch (Exception ex)
            {
                // The error is reported to the worker and written to the application log, but not
                // rethrown, so the caller sees normal completion.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
            }
        }
    }
}
