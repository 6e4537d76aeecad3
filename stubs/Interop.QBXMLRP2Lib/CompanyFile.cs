// STAND-IN for the QuickBooks Desktop request processor (COM library QBXMLRP2Lib), a host program not
// rebuilt here. This part answers qbXML requests from the company file: a plain XML file whose root holds
// one CompanyRet and the stored records as qbXML Ret elements (AccountRet, CustomerRet, CheckRet, ...).
// It is read at BeginSession and written after each change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Interop.QBXMLRP2Lib
{
    internal class CompanyFile
    {
        // List records get ListID and FullName (parent:child); transactions get TxnID and TxnNumber.
        private static readonly string[] ListKinds = { "Account", "Class", "Customer", "Vendor", "PaymentMethod", "ItemService" };
        private static readonly string[] TxnKinds = { "SalesReceipt", "JournalEntry", "Deposit", "Bill", "Check", "ItemReceipt" };

        // Labels of the 3140 message, looked up as "<Txn> line <Ref>", "<Txn> <Ref>", then "<Ref>"; any
        // other reference is named by its element without "Ref" (ParentRef by its own kind).
        private static readonly Dictionary<string, string> Labels = new Dictionary<string, string>
        {
            ["PayeeEntityRef"] = "Payee",
            ["APAccountRef"] = "AP Account",
            ["ARAccountRef"] = "AR Account",
            ["Deposit DepositToAccountRef"] = "Account",
            ["Deposit line EntityRef"] = "DepositLineItem Entity",
            ["Check line AccountRef"] = "CheckExpenseLineItem Account",
            ["Check line ClassRef"] = "CheckExpenseLineItem Class",
            ["Check line CustomerRef"] = "CheckExpenseLineItem Customer",
        };

        private readonly XDocument _doc;
        private readonly Dictionary<string, List<XElement>> _iterators = new Dictionary<string, List<XElement>>();

        public string FileName { get; }

        public CompanyFile(string fileName)
        {
            FileName = fileName;
            _doc = XDocument.Load(fileName);
        }

        /// <summary>
        /// Answers each request of QBXMLMsgsRq in order; with onError="stopOnError" the requests after the
        /// first error are not run.
        /// </summary>
        public string Process(string requestXml)
        {
            var request = XDocument.Parse(requestXml);
            var qbxml = request.Nodes().OfType<XProcessingInstruction>().FirstOrDefault(p => p.Target == "qbxml");
            if (qbxml == null || !VersionsForSession.Versions.Contains(Regex.Match(qbxml.Data, "version=\"(.*?)\"").Groups[1].Value))
            {
                throw new COMException("QuickBooks found an error when parsing the provided XML text stream.", unchecked((int)0x80040400));
            }

            var msgs = request.Root.Element("QBXMLMsgsRq");
            var responses = new XElement("QBXMLMsgsRs");
            foreach (var rq in msgs.Elements())
            {
                string name = rq.Name.LocalName;
                var rs = Answer(name, rq);
                rs.Name = name.Substring(0, name.Length - 2) + "Rs";
                rs.Add(rq.Attribute("requestID"));
                responses.Add(rs);
                if ((string)msgs.Attribute("onError") == "stopOnError" && (string)rs.Attribute("statusSeverity") == "Error")
                {
                    break;
                }
            }

            return "<?xml version=\"1.0\" ?>" + new XElement("QBXML", responses);
        }

        private XElement Answer(string name, XElement rq)
        {
            if (name == "CompanyQueryRq") return Ok(_doc.Root.Element("CompanyRet"));
            if (name == "TxnVoidRq") return Void(rq);

            var match = Regex.Match(name, "^(.+)(Add|Mod|Query)Rq$");
            string kind = match.Groups[1].Value;
            if (match.Success && (ListKinds.Contains(kind) || TxnKinds.Contains(kind)))
            {
                switch (match.Groups[2].Value)
                {
                    case "Add": return Add(kind, new XElement(rq.Element(kind + "Add")));
                    case "Mod": return Mod(kind, new XElement(rq.Element(kind + "Mod")));
                    default: return Query(kind, rq);
                }
            }

            // Requests of any other kind, such as InvoiceAddRq or ItemInventoryQueryRq, get status
            // 3250 in this stub, whereas QuickBooks Desktop answers them.
            return Status(3250, $"The request {name} is not supported by this QuickBooks stand-in.");
        }

        private XElement Add(string kind, XElement add)
        {
            var error = ResolveRefs(kind, add);
            if (error != null) return error;

            var ret = new XElement(kind + "Ret");
            string id = NewId(), now = Now();
            if (ListKinds.Contains(kind))
            {
                string fullName = FullName((string)add.Element("ParentRef")?.Element("FullName"), (string)add.Element("Name"));
                if (NameTaken(kind, fullName, null)) return NameInUse(fullName);

                // A new list record here holds only the ids, times, names and the given fields,
                // unlike QuickBooks, which also returns fields such as IsActive and Sublevel that
                // were not sent.
                ret.Add(new XElement("ListID", id), new XElement("TimeCreated", now), new XElement("TimeModified", now),
                    new XElement("EditSequence", NewSequence()), add.Element("Name"), new XElement("FullName", fullName),
                    add.Elements().Where(e => e.Name != "Name"));
            }
            else
            {
                // A new transaction stores only its assigned ids, times and numbers plus the given
                // fields. QuickBooks also fills computed totals such as a sales receipt's
                // TotalAmount. It also refuses a journal entry whose debits and credits differ,
                // which this stub stores as given.
                ret.Add(new XElement("TxnID", id), new XElement("TimeCreated", now), new XElement("TimeModified", now),
                    new XElement("EditSequence", NewSequence()), new XElement("TxnNumber", NewSequence()),
                    add.Elements().Select(ToRetLine));
            }

            _doc.Root.Add(ret);
            _doc.Save(FileName);
            return Ok(new XElement(ret));
        }

        /// <summary>
        /// Replaces the given fields of the record; any given line replaces all of its lines, a line with
        /// TxnLineID -1 getting a new id. An empty reference clears that reference.
        /// </summary>
        private XElement Mod(string kind, XElement mod)
        {
            string idName = ListKinds.Contains(kind) ? "ListID" : "TxnID";
            string id = (string)mod.Element(idName), sequence = (string)mod.Element("EditSequence");
            var record = Records(kind).FirstOrDefault(r => (string)r.Element(idName) == id);
            if (record == null) return NotFound(id);
            if (sequence != (string)record.Element("EditSequence"))
            {
                return Status(3200, $"The provided edit sequence \"{sequence}\" is out-of-date.");
            }

            mod.Elements(idName).Remove();
            mod.Elements("EditSequence").Remove();
            var given = mod.Elements().Select(e => e.Name).ToList();
            var error = ResolveRefs(kind, mod);
            if (error != null) return error;

            if (idName == "ListID" && mod.Element("Name") != null)
            {
                var parent = mod.Element("ParentRef") ?? record.Element("ParentRef");
                string fullName = FullName((string)parent?.Element("FullName"), (string)mod.Element("Name"));
                if (NameTaken(kind, fullName, record)) return NameInUse(fullName);
                mod.Add(new XElement("FullName", fullName));
            }

            if (mod.Elements().Any(IsLine)) record.Elements().Where(IsLine).Remove();
            foreach (var name in given.Union(mod.Elements().Select(e => e.Name)))
            {
                record.Elements(name).Remove();
            }

            record.Add(mod.Elements().Select(ToRetLine));
            Touch(record);
            return Ok(new XElement(record));
        }

        /// <summary>
        /// Filters by ListID, FullName, TxnID, RefNumber and modified dates; pages with iterator
        /// Start/Continue and MaxReturned; IncludeRetElement keeps only the listed fields.
        /// </summary>
        private XElement Query(string kind, XElement rq)
        {
            string iterator = (string)rq.Attribute("iterator"), iteratorId = (string)rq.Attribute("iteratorID");
            var include = rq.Elements("IncludeRetElement").Select(e => e.Value).ToList();
            List<XElement> found;
            if (iterator == "Continue")
            {
                // An iteratorID that was never started makes this lookup throw
                // KeyNotFoundException in this stub, where QuickBooks answers with an error status
                // instead.
                found = _iterators[iteratorId];
            }
            else
            {
                found = Records(kind).Where(r => Matches(r, rq)).Select(r => new XElement(r)).ToList();
                found.ForEach(r => r.Elements().Where(e => include.Count > 0 && !include.Contains(e.Name.LocalName)).Remove());
                if (iterator == "Start") _iterators[iteratorId = Guid.NewGuid().ToString("B")] = found;
            }

            var page = found.Take((int?)rq.Element("MaxReturned") ?? int.MaxValue).ToList();
            found.RemoveRange(0, page.Count);

            var rs = page.Count > 0 ? Ok(page) : Status(1, "A query request did not find a matching object in QuickBooks");
            rs.SetAttributeValue("retCount", page.Count);
            if (iterator != null)
            {
                rs.SetAttributeValue("iteratorRemainingCount", found.Count);
                rs.SetAttributeValue("iteratorID", iteratorId);
            }

            return rs;
        }

        /// <summary>Voids as QuickBooks does: every amount becomes 0.00 and the memo starts with "VOID:".</summary>
        private XElement Void(XElement rq)
        {
            string kind = (string)rq.Element("TxnVoidType"), id = (string)rq.Element("TxnID");
            var record = TxnKinds.Contains(kind) ? Records(kind).FirstOrDefault(r => (string)r.Element("TxnID") == id) : null;
            if (record == null) return NotFound(id);

            foreach (var amount in record.Descendants("Amount")) amount.Value = "0.00";
            string memo = (string)record.Element("Memo") ?? "";
            if (!memo.StartsWith("VOID:")) record.SetElementValue("Memo", ("VOID: " + memo).Trim());
            Touch(record);
            return Ok(new XElement("TxnVoidType", kind), new XElement("TxnID", id));
        }

        /// <summary>
        /// Points every known reference at an existing record (writing its ListID and FullName), drops
        /// empty ones, and answers 3140 for the first that names no record of its kind.
        /// </summary>
        private XElement ResolveRefs(string kind, XElement element)
        {
            foreach (var reference in element.Descendants().Where(e => e.Name.LocalName.EndsWith("Ref")).ToList())
            {
                string refName = reference.Name.LocalName;
                var kinds = RefKinds(refName, kind);
                if (kinds == null) continue;

                string listId = (string)reference.Element("ListID"), fullName = (string)reference.Element("FullName");
                if (string.IsNullOrEmpty(listId) && string.IsNullOrEmpty(fullName))
                {
                    reference.Remove();
                    continue;
                }

                var target = kinds.SelectMany(Records).FirstOrDefault(r => string.IsNullOrEmpty(listId)
                    ? string.Equals((string)r.Element("FullName"), fullName, StringComparison.OrdinalIgnoreCase)
                    : (string)r.Element("ListID") == listId);
                if (target == null)
                {
                    string key = kind + (reference.Ancestors().Any(IsLine) ? " line " : " ") + refName;
                    string label = Labels.TryGetValue(key, out var l) || Labels.TryGetValue(refName, out l) ? l
                        : refName == "ParentRef" ? kind : refName.Substring(0, refName.Length - 3);
                    return Status(3140, $"There is an invalid reference to QuickBooks {label} \"{(string.IsNullOrEmpty(listId) ? fullName : listId)}\" in the {kind}." +
                        "  QuickBooks error message: Invalid argument.  The specified record does not exist in the list.");
                }

                reference.ReplaceNodes(target.Element("ListID"), target.Element("FullName"));
            }

            return null;
        }

        private static string[] RefKinds(string refName, string kind)
        {
            switch (refName)
            {
                case "ParentRef": return new[] { kind };
                case "CustomerRef": return new[] { "Customer" };
                case "VendorRef": return new[] { "Vendor" };
                case "EntityRef":
                case "PayeeEntityRef": return new[] { "Customer", "Vendor" };
                case "ClassRef": return new[] { "Class" };
                case "ItemRef": return new[] { "ItemService" };
                case "PaymentMethodRef": return new[] { "PaymentMethod" };
                default: return refName.EndsWith("AccountRef") ? new[] { "Account" } : null;
            }
        }

        /// <summary>
        /// Only ListID, FullName, TxnID, RefNumber and the modified dates are checked. Other
        /// filters, such as TxnDateRangeFilter, EntityFilter or ActiveStatus, are ignored in this
        /// stub, so it returns records that QuickBooks would leave out.
        /// </summary>
        private static bool Matches(XElement record, XElement rq)
        {
            bool Listed(string field) =>
                !rq.Elements(field).Any() || rq.Elements(field).Any(e => string.Equals(e.Value, (string)record.Element(field), StringComparison.OrdinalIgnoreCase));

            var dates = rq.Element("ModifiedDateRangeFilter") ?? rq;
            var modified = DateTimeOffset.Parse((string)record.Element("TimeModified"));
            return Listed("ListID") && Listed("FullName") && Listed("TxnID") && Listed("RefNumber")
                && (!(dates.Element("FromModifiedDate") is XElement from) || modified >= DateTimeOffset.Parse(from.Value))
                && (!(dates.Element("ToModifiedDate") is XElement to) || modified <= DateTimeOffset.Parse(to.Value));
        }

        /// <summary>Customers and vendors share one name space; other lists only their own.</summary>
        private bool NameTaken(string kind, string fullName, XElement self)
        {
            var kinds = kind == "Customer" || kind == "Vendor" ? new[] { "Customer", "Vendor" } : new[] { kind };
            return kinds.SelectMany(Records).Any(r => r != self && string.Equals((string)r.Element("FullName"), fullName, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsLine(XElement e) => Regex.IsMatch(e.Name.LocalName, "Line(Add|Mod|Ret)$|^Journal(Debit|Credit)Line$");

        /// <summary>XLineAdd and XLineMod become XLineRet (JournalLineMod becomes JournalDebitLine or JournalCreditLine).</summary>
        private XElement ToRetLine(XElement e)
        {
            string name = e.Name.LocalName;
            if (!IsLine(e)) return e;

            string retName = name == "JournalLineMod" ? $"Journal{(string)e.Element("JournalLineType")}Line" : Regex.Replace(name, "(Add|Mod)$", "Ret");
            string lineId = (string)e.Element("TxnLineID");
            return new XElement(retName, new XElement("TxnLineID", lineId == null || lineId == "-1" ? NewId() : lineId),
                e.Elements().Where(c => c.Name != "TxnLineID" && c.Name != "JournalLineType"));
        }

        private IEnumerable<XElement> Records(string kind) => _doc.Root.Elements(kind + "Ret");

        private void Touch(XElement record)
        {
            record.SetElementValue("TimeModified", Now());
            record.SetElementValue("EditSequence", NewSequence());
            _doc.Save(FileName);
        }

        /// <summary>Ids and edit sequences come from the file's nextId counter, so they never repeat.</summary>
        private int NewSequence()
        {
            int next = (int?)_doc.Root.Attribute("nextId") ?? 1;
            _doc.Root.SetAttributeValue("nextId", next + 1);
            return next;
        }

        private string NewId() => $"{0x80000000L + NewSequence():X8}-{DateTimeOffset.Now.ToUnixTimeSeconds()}";

        private static string Now() => DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");

        private static string FullName(string parent, string name) => string.IsNullOrEmpty(parent) ? name : parent + ":" + name;

        private static XElement NameInUse(string name) => Status(3100, $"The name \"{name}\" of the list element is already in use.");

        private static XElement NotFound(string id) => Status(3120, $"Object \"{id}\" specified in the request cannot be found.");

        private static XElement Ok(params object[] content) => Status(0, "Status OK", content);

        private static XElement Status(int code, string message, params object[] content) =>
            new XElement("Rs", new XAttribute("statusCode", code), new XAttribute("statusSeverity", code > 1 ? "Error" : "Info"),
                new XAttribute("statusMessage", message), content);
    }
}
