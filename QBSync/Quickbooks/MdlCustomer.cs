namespace QBSync.QuickBooks
{
    /// <summary>
    /// A QuickBooks customer found by name: its ListID and current EditSequence.
    /// </summary>
    public class MdlCustomer
    {
        public string ListID { get; set; }
        public string EditSequence { get; set; }
    }
}
