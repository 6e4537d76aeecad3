using System.Xml;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Adds the simple QuickBooks lists the transactions refer to: classes and payment methods.
    /// </summary>
    public class General
    {
        /// <summary>
        /// Adds a class under its parent (a colon path, empty for a top-level class); a missing
        /// parent is added first. The name may be the leaf or the full path: only its last part is
        /// used. Returns whether QuickBooks added it.
        /// </summary>
        public bool AddClass(string name, string parentFullName)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode add = NewRequest(doc, "ClassAddRq", "ClassAdd");
            add.AppendChild(doc.CreateElement("Name")).InnerText = Common.Truncate(name.Substring(name.LastIndexOf(':') + 1), 31);
            if (!string.IsNullOrEmpty(parentFullName))
                add.AppendChild(doc.CreateElement("ParentRef")).AppendChild(doc.CreateElement("FullName")).InnerText = parentFullName;

            string statusCode = Send(doc, "ClassAddRs");
            // 3140 here means the parent class is missing.
            if (statusCode == "3140" && !string.IsNullOrEmpty(parentFullName))
            {
                int colon = parentFullName.LastIndexOf(':');
                return AddClass(parentFullName, colon < 0 ? "" : parentFullName.Substring(0, colon)) && AddClass(name, parentFullName);
            }
            return statusCode == "0";
        }

        /// <summary>
        /// Adds a payment method. Returns whether QuickBooks added it.
        /// </summary>
        public bool AddPaymentMethod(string name)
        {
            XmlDocument doc = new XmlDocument();
            NewRequest(doc, "PaymentMethodAddRq", "PaymentMethodAdd").AppendChild(doc.CreateElement("Name")).InnerText = Common.Truncate(name, 31);
            return Send(doc, "PaymentMethodAddRs") == "0";
        }

        /// <summary>
        /// Builds the qbXML envelope in doc with one request, and returns its empty add element.
        /// </summary>
        private XmlNode NewRequest(XmlDocument doc, string requestName, string addName)
        {
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
            XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
            doc.AppendChild(doc.CreateElement("QBXML")).AppendChild(inner);
            inner.SetAttribute("onError", "stopOnError");
            return inner.AppendChild(doc.CreateElement(requestName)).AppendChild(doc.CreateElement(addName));
        }

        /// <summary>
        /// Sends the request, writes its status to the application log and returns the status code.
        /// </summary>
        private string Send(XmlDocument doc, string responseName)
        {
            XmlDocument rsDoc = new XmlDocument();
            rsDoc.LoadXml(QBConnection.ProcessRequest(doc.OuterXml));
            XmlNode node = rsDoc.GetElementsByTagName(responseName).Item(0);
            string statusCode = node.Attributes.GetNamedItem("statusCode").Value;
            Common.ApplicationLog(node.Name + " - " + statusCode, node.Attributes.GetNamedItem("statusMessage").Value, node.Attributes.GetNamedItem("statusSeverity").Value);
            return statusCode;
        }
    }
}
