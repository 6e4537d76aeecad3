/*
 * Voids one QuickBooks transaction by building a qbXML TxnVoidRq, sending it through
 * QBConnection's shared session and reading the status of the TxnVoidRs reply. A status of "0"
 * writes the TxnID back to the web service and marks the caller's log as successful. Any other
 * status marks the log as failed with QuickBooks' message. Any exception is caught, written to the
 * application log and stored on the log as UnkownFailed. Every path appends to log.SyncDetail
 * rather than replacing it, so earlier detail is kept.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Operations shared by every QuickBooks transaction type.
    /// </summary>
    public static class QBTransaction
    {
        /// <summary>
        /// Voids the transaction in QuickBooks and, on success, writes the TxnID and status back to
        /// the service for transactionMasterId. The outcome goes to the log (100 voided, 500 refused,
        /// 600 exception) and to the progress box.
        /// </summary>
        public static void VoidTxn(string txnType, string txnId, int transactionMasterId, BackgroundWorker bgWorker, MdlTransactionLog log)
        {
            // The service write-back sits inside the try, so if it throws after QuickBooks has
            // voided the transaction, the log still ends as UnkownFailed.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
                doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
                XmlElement outer = doc.CreateElement("QBXML");
                doc.AppendChild(outer);
                XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
                outer.AppendChild(inner);
                // With stopOnError, QuickBooks stops at the first failing request; this message
                // holds only one.
                inner.SetAttribute("onError", "stopOnError");
                XmlElement voidRq = doc.CreateElement("TxnVoidRq");
                inner.AppendChild(voidRq);
                // txnType is sent unchanged as the qbXML void type and is reused in the log and
                // progress texts.
                voidRq.AppendChild(doc.CreateElement("TxnVoidType")).InnerText = txnType;
                voidRq.AppendChild(doc.CreateElement("TxnID")).InnerText = txnId;

                XmlDocument rsDoc = new XmlDocument();
                rsDoc.LoadXml(QBConnection.ProcessRequest(doc.OuterXml));
                // Only the first TxnVoidRs is read; if none is present, node is null and the next
                // line throws into the catch.
                XmlNode node = rsDoc.GetElementsByTagName("TxnVoidRs").Item(0);
                string statusCode = node.Attributes.GetNamedItem("statusCode").Value;
                string statusMessage = node.Attributes.GetNamedItem("statusMessage").Value;

                // qbXML reports success as the string "0".
                if (statusCode == "0")
                {
                    BradavoCustom bradavoCustom = new BradavoCustom();
                    // The key is the configured masjid key plus transactionMasterId; QuickBooks'
                    // status message is sent along with the TxnID.
                    bradavoCustom.UpdateSaleQBTxnID(Common.Settings.MasjidKey, transactionMasterId, txnId, statusMessage);

                    log.QBId = txnId;
                    log.IsEdit = true;
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Success;
                    log.StatusDesc = txnType + " Voided";
                    log.SyncDetail += Environment.NewLine + txnType + " Voided Successfully";
                    bgWorker.ReportProgress(0, txnType + " Voided Successfully");
                }
                else
                {
                    log.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                    log.StatusDesc = statusMessage;
                    log.SyncDetail += Environment.NewLine + statusMessage;
                    bgWorker.ReportProgress(0, statusMessage);
                }
            }
            catch (Exception ex)
            {
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                log.StatusCode = (int)MdlTransactionLog.StatusCodes.UnkownFailed;
                log.StatusDesc = ex.Message;
                log.SyncDetail += Environment.NewLine + ex.Message;
            }
        }
    }
}
