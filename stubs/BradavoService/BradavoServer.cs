// Stand-in for the cloud accounting service's SOAP endpoint, which can't be had here.
// A small SOAP 1.1 RPC/encoded server on a loopback HttpListener that serves only the operations
// QBSync calls, from an XML data file read at Start and written back after each update.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace BradavoService
{
    public class BradavoServer
    {
        static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Enc = "http://schemas.xmlsoap.org/soap/encoding/";
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        static readonly XNamespace Tns = "http://bradavo.co/soap/BradavoData";
        static readonly XNamespace Php = "http://localhost/bradavo/php";

        // Fields sent as xsd:int and xsd:double; every other field is a string.
        static readonly HashSet<string> IntFields = new HashSet<string> {
            "id", "fin_customer_id", "contact_id", "customer_id", "vendor_id", "masjid_id",
            "transaction_master_id", "transaction_type_id", "payment_method" };
        static readonly HashSet<string> DoubleFields = new HashSet<string> { "dr", "cr" };

        readonly HttpListener listener = new HttpListener();
        readonly string dataFile;
        XDocument data;

        /// <param name="prefixUrl">The service URL (or a folder URL ending in "/"); its folder is served.</param>
        /// <param name="dataFile">The XML data file (see SampleData.xml).</param>
        public BradavoServer(string prefixUrl, string dataFile)
        {
            listener.Prefixes.Add(prefixUrl.Substring(0, prefixUrl.LastIndexOf('/') + 1));
            this.dataFile = dataFile;
        }

        public void Start()
        {
            data = XDocument.Load(dataFile, LoadOptions.PreserveWhitespace);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // the listener was stopped
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            XElement body;
            try
            {
                XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Env + "Body").Elements().First();
                body = new XElement(Php + (call.Name.LocalName + "Response"), new XAttribute(XNamespace.Xmlns + "ns", Php.NamespaceName),
                    Encode(Call(call.Name.LocalName, name => Argument(call, name))));
                context.Response.StatusCode = 200;
            }
            catch (Exception ex)
            {
                body = new XElement(Env + "Fault",
                    new XElement("faultcode", "SOAP-ENV:Client"),
                    new XElement("faultstring", ex.Message),
                    new XElement("detail"));
                context.Response.StatusCode = 500;
            }
            XDocument envelope = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(Env + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "SOAP-ENV", Env.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "SOAP-ENC", Enc.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
                    new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "tns", Tns.NamespaceName),
                    new XAttribute(Env + "encodingStyle", Enc.NamespaceName),
                    new XElement(Env + "Body", body)));
            byte[] bytes = Encoding.UTF8.GetBytes(envelope.Declaration + envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>A parameter of the call; a multi-ref parameter (href="#id") is looked up in the body.</summary>
        static XElement Argument(XElement call, string name)
        {
            XElement arg = call.Elements().First(e => e.Name.LocalName == name);
            string href = (string)arg.Attribute("href");
            return href == null ? arg : call.Parent.Elements().First(e => (string)e.Attribute("id") == href.Substring(1));
        }

        object Call(string operation, Func<string, XElement> arg)
        {
            lock (listener)
            {
                string key = operation == "InsertUpDateAccount"
                    ? (string)arg("account").Elements().FirstOrDefault(e => e.Name.LocalName == "masjid_key")
                    : (string)arg("masjid_key");
                if (!data.Root.Elements("Organisation").Any(o => (string)o.Attribute("key") == key))
                    throw new Exception("Invalid organisation key");

                switch (operation)
                {
                    case "GetCustomersFromModifiedDateV2": return Read("Customers", "Customer", arg, true);
                    case "GetVendorsFromModifiedDate": return Read("Vendors", "Vendor", arg, false);
                    case "GetSalesFromModifiedDate": return Read("Sales", "Sale", arg, true);
                    case "GetRelatedSalesFromModifiedDate": return Read("RelatedSales", "Sale", arg, true);
                    case "GetDepositsFromModifiedDate": return Read("Deposits", "Deposit", arg, true);
                    case "GetBillsFromModifiedDate": return Read("Bills", "Bill", arg, true);
                    case "UpdateCustomerQBListID": return Update(Records("Customers"), "fin_customer_id", arg, "qb_list_id");
                    case "UpdateDonorQBListID": return Update(Records("Customers"), "contact_id", arg, "qb_list_id");
                    case "UpdateVendorQBListID": return Update(Records("Vendors"), "vendor_id", arg, "qb_list_id");
                    // The program writes back every kind of transaction (sales, deposits, bills,
                    // checks, item receipts) through either call, so both look in all lists.
                    case "UpdateSaleQBTxnID":
                    case "UpdateBillQBTxnID":
                        IEnumerable<XElement> lines = Records("Sales").Concat(Records("RelatedSales")).Concat(Records("Deposits")).Concat(Records("Bills"));
                        return Update(lines, "transaction_master_id", arg, "qb_txn_id", "qb_error_msg");
                    case "InsertUpDateAccount": return SaveAccount(arg("account"));
                    default: throw new Exception("Unknown operation " + operation);
                }
            }
        }

        IEnumerable<XElement> Records(string list)
        {
            return data.Root.Element(list).Elements();
        }

        /// <summary>Records modified on or after modified_date, as a page (start_limit offset, end_limit count) where paged.</summary>
        XElement Read(string list, string type, Func<string, XElement> arg, bool paged)
        {
            DateTime from = DateTime.Parse(arg("modified_date").Value, CultureInfo.InvariantCulture);
            IEnumerable<XElement> records = Records(list).Where(r => DateTime.Parse((string)r.Attribute("modified"), CultureInfo.InvariantCulture) >= from);
            if (paged) records = records.Skip((int)arg("start_limit")).Take((int)arg("end_limit"));
            return EncodeArray(type, records.ToArray());
        }

        /// <summary>Stores the QuickBooks id (and the message, as an attribute) on the records whose idField matches.</summary>
        int Update(IEnumerable<XElement> records, string idField, Func<string, XElement> arg, string valueField, string messageField = null)
        {
            string id = arg(idField).Value;
            foreach (XElement record in records.Where(r => (string)r.Element(idField) == id).ToList())
            {
                record.SetElementValue(valueField, arg(valueField).Value);
                if (messageField != null) record.SetAttributeValue(messageField, arg(messageField).Value);
            }
            data.Save(dataFile, SaveOptions.DisableFormatting);
            return 1;
        }

        string SaveAccount(XElement account)
        {
            XElement stored = new XElement("Account", account.Elements().Select(e => new XElement(e.Name.LocalName, e.Value)));
            XElement accounts = data.Root.Element("Accounts");
            XElement old = accounts.Elements().FirstOrDefault(a => (string)a.Element("qb_list_id") == (string)stored.Element("qb_list_id"));
            if (old != null) old.ReplaceWith(stored); else accounts.Add(stored);
            data.Save(dataFile, SaveOptions.DisableFormatting);
            return old != null ? "Updated" : "Inserted";
        }

        /// <summary>The return value in SOAP encoding: xsd:int, xsd:string, or an already encoded array.</summary>
        static XElement Encode(object value)
        {
            if (value is int) return new XElement("return", new XAttribute(Xsi + "type", "xsd:int"), value);
            if (value is string) return new XElement("return", new XAttribute(Xsi + "type", "xsd:string"), value);
            return (XElement)value;
        }

        /// <summary>Records as a SOAP-ENC:Array of tns:type items, each field typed as the client's class declares it.</summary>
        static XElement EncodeArray(string type, XElement[] records)
        {
            return new XElement("return",
                new XAttribute(Xsi + "type", "SOAP-ENC:Array"),
                new XAttribute(Enc + "arrayType", "tns:" + type + "[" + records.Length + "]"),
                records.Select(r => new XElement("item", new XAttribute(Xsi + "type", "tns:" + type),
                    r.Elements().Select(f => new XElement(f.Name, new XAttribute(Xsi + "type",
                        IntFields.Contains(f.Name.LocalName) ? "xsd:int" : DoubleFields.Contains(f.Name.LocalName) ? "xsd:double" : "xsd:string"), f.Value)))));
        }
    }
}
