namespace QBSync
{
    /// <summary>
    /// One transaction log entry: the outcome of syncing one record, written by Common.TransactionLog
    /// </summary>
    public class MdlTransactionLog
    {
        /// <summary>
        /// Status codes of a log entry
        /// </summary>
        public enum StatusCodes
        {
            Success = 100,
            Failed = 500,
            UnkownFailed = 600
        }

        public string TxnType { get; set; }

        /// <summary>
        /// Id of the record in the accounting service
        /// </summary>
        public string BradavoId { get; set; }

        public bool IsEdit { get; set; }

        public string SyncDetail { get; set; }

        /// <summary>
        /// One of StatusCodes, as a number
        /// </summary>
        public int StatusCode { get; set; }

        public string StatusDesc { get; set; }

        /// <summary>
        /// QuickBooks ListID or TxnID
        /// </summary>
        public string QBId { get; set; }

        public string QBRefNumber { get; set; }
    }
}
