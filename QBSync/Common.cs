using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QBSync.Data;
using QBSync.Data.dsQBSyncTableAdapters;

namespace QBSync
{
    /// <summary>
    /// Settings, constants, logging and mapping rules shared by the whole program
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The settings row, loaded once when the main form starts
        /// </summary>
        public static dsQBSync.SettingsRow Settings;

        public const string ApplicationName = "QBSync";

        /// <summary>
        /// Version shown after the application name in the main window title
        /// </summary>
        public const string SubVersion = " v1.0";

        /// <summary>
        /// Encoding declared by the qbXML requests
        /// </summary>
        public const string XMLEncoding = "utf-8";

        /// <summary>
        /// qbXML version of the requests sent to QuickBooks
        /// </summary>
        public const string QuickBookVersion = "13.0";

        private static readonly object logLock = new object();

        /// <summary>
        /// Cuts a text to at most maxLength characters; null gives ""
        /// </summary>
        public static string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return "";
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>
        /// Writes a transaction log entry to the database
        /// </summary>
        public static void TransactionLog(MdlTransactionLog log)
        {
            new TransactionLogTableAdapter().Insert(DateTime.Now, log.TxnType, log.BradavoId, log.IsEdit, log.SyncDetail,
                log.StatusCode, log.StatusDesc, log.QBId, log.QBRefNumber);
        }

        /// <summary>
        /// Appends a message to the application log file, beside the database file (QBSync.log)
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="detail">detail, such as a stack trace</param>
        /// <param name="type">kind of entry, such as "System Error"</param>
        public static void ApplicationLog(string message, string detail, string type)
        {
            string file = Path.ChangeExtension(TableAdapterBase.DatabaseFile, ".log");
            lock (logLock)
            {
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + message + Environment.NewLine
                    + (string.IsNullOrEmpty(detail) ? "" : detail + Environment.NewLine));
            }
        }

        /// <summary>
        /// Logs an exception and shows its message
        /// </summary>
        public static void ExceptionHandler(Exception ex)
        {
            ApplicationLog(ex.Message, ex.StackTrace, "System Error");
            MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Maps an account of the accounting service to a QuickBooks AccountType: by subtype first,
        /// then by type, then by head; "" when none matches
        /// </summary>
        public static string GetAccountType(string subtype, string type, string head)
        {
            switch (subtype)
            {
                case "Bank": return "Bank";
                case "Accounts Receivable": return "AccountsReceivable";
                case "Accounts Payable": return "AccountsPayable";
                case "Credit Card": return "CreditCard";
            }
            switch (type)
            {
                case "Current Asset": return "OtherCurrentAsset";
                case "Fixed Asset": return "FixedAsset";
                case "Other Asset": return "OtherAsset";
                case "Current Liability": return "OtherCurrentLiability";
                case "Long Term Liability": return "LongTermLiability";
                case "Cost of Goods Sold": return "CostOfGoodsSold";
                case "Other Income": return "OtherIncome";
                case "Other Expense": return "OtherExpense";
            }
            switch (head)
            {
                case "Asset": return "OtherAsset";
                case "Liability": return "OtherCurrentLiability";
                case "Equity": return "Equity";
                case "Income": return "Income";
                case "Expense": return "Expense";
            }
            return "";
        }

        /// <summary>
        /// Name of a payment method id of the accounting service; "" for an unknown id
        /// </summary>
        public static string GetPaymentMethod(int id)
        {
            switch (id)
            {
                case 1: return "Cash";
                case 2: return "Check";
                case 3: return "Credit Card";
                case 4: return "Online";
                default: return "";
            }
        }

        // Checks of the fields exported to CSV: an empty value is valid; otherwise only the
        // characters such a field can hold.

        public static bool isValidName(string value) { return Regex.IsMatch(value ?? "", @"^[\p{L}\p{N} .,'&()/-]*$"); }

        public static bool isValidAddress(string value) { return Regex.IsMatch(value ?? "", @"^[\p{L}\p{N} .,'&()/#:-]*$"); }

        public static bool isValidCity(string value) { return Regex.IsMatch(value ?? "", @"^[\p{L} .'-]*$"); }

        public static bool isValidStateCountry(string value) { return Regex.IsMatch(value ?? "", @"^[\p{L} .'-]*$"); }

        public static bool isValidZipCode(string value) { return Regex.IsMatch(value ?? "", @"^[A-Za-z0-9 -]*$"); }

        public static bool isValidPhone(string value) { return Regex.IsMatch(value ?? "", @"^[0-9 ()+.x-]*$"); }

        public static bool isValidEmail(string value) { return Regex.IsMatch(value ?? "", @"^([^@\s]+@[^@\s]+\.[^@\s]+)?$"); }
    }
}
