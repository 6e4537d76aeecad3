namespace QBSync.QuickBooks
{
    /// <summary>
    /// A QuickBooks vendor found by name: its ListID and current EditSequence.
    /// </summary>
    public class MdlVendor
    {
        public string ListID { get; set; }
        public string EditSequence { get; set; }
    }
}
