using System;
using System.ComponentModel;
using System.Xml;
using QBSync.WebService;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// QuickBooks items that sales receipt lines refer to.
    /// </summary>
    public class Items
    {
        /// <summary>
        /// Adds the service item a sales receipt line names: the line's account_name cut to 31
        /// characters, posting to the line's account_mapping. A missing account is added first
        /// (typed from the line) and the item retried. Returns whether the item was added.
        /// </summary>
        public bool ServiceItemAdd(Sale pSale, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            string itemName = Common.Truncate(pSale.account_name, 31).Trim();

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
            XmlElement outer = doc.CreateElement("QBXML");
            doc.AppendChild(outer);
            XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
            outer.AppendChild(inner);
            inner.SetAttribute("onError", "stopOnError");
            XmlElement addRq = doc.CreateElement("ItemServiceAddRq");
            inner.AppendChild(addRq);
            XmlElement add = doc.CreateElement("ItemServiceAdd");
            addRq.AppendChild(add);
            add.AppendChild(doc.CreateElement("Name")).InnerText = itemName;
            XmlNode salesOrPurchase = add.AppendChild(doc.CreateElement("SalesOrPurchase"));
            salesOrPurchase.AppendChild(doc.CreateElement("AccountRef")).AppendChild(doc.CreateElement("FullName")).InnerText = pSale.account_mapping;

            XmlDocument rsDoc = new XmlDocument();
            rsDoc.LoadXml(QBConnection.ProcessRequest(doc.OuterXml));
            XmlNode node = rsDoc.GetElementsByTagName("ItemServiceAddRs").Item(0);
            string statusCode = node.Attributes.GetNamedItem("statusCode").Value;
            string statusMessage = node.Attributes.GetNamedItem("statusMessage").Value;

            if (statusCode == "0")
                return true;
            // 3140 here means the line's account is missing.
            if (statusCode == "3140")
            {
                int colon = pSale.account_mapping.LastIndexOf(':');
                string accountType = Common.GetAccountType(pSale.account_subtype, pSale.account_type, pSale.account_head);
                log.SyncDetail += Environment.NewLine + "Adding Account... " + pSale.account_mapping;
                Accounts accounts = new Accounts();
                if (accounts.AddAccount(pSale.account_mapping.Substring(colon + 1), colon < 0 ? "" : pSale.account_mapping.Substring(0, colon), accountType, bgWorker, log))
                    return ServiceItemAdd(pSale, bgWorker, log);
                return false;
            }
            log.SyncDetail += Environment.NewLine + statusMessage;
            bgWorker.ReportProgress(0, "Error! Adding Item... " + itemName);
            bgWorker.ReportProgress(0, statusMessage);
            return false;
        }
    }
}
