/*
 * Runs the shared transaction cleanup for journal entries; the only value this class sets is its
 * group name, JournalEntry.
 */
using QBSync.Interfaces;
using QBSync.Operations.TxnDel;

using QuickbooksLib;

namespace QBSync.Operations;

public class JournalEntryCleanupOperation(IQuickbooksContext quickbooksContext,
    IQbSyncApiClient api,
    QBSync.DAL.IQBSyncRepository syncRepository) : TxnCleanupOperation<QBSync.Models.JournalEntry>(quickbooksContext, api, syncRepository)
{
    public override string Group => "JournalEntry";
}
