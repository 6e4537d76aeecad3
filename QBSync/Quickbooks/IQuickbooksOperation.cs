/*
 * Declares an operation that runs with a filter, a progress reporter and cancellation. It also
 * reports its group, its operation kind, and whether it works on lists or transactions.
 */
namespace QBSync.Quickbooks;

public enum QuickbooksOperationType { Create, Update, Delete, Cleanup, Sync }
public enum QuickbooksEntityType { List, Txn }

public interface IQuickbooksOperation
{
    Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default);
    string Group { get; }
    QuickbooksOperationType OperationType { get; }
    QuickbooksEntityType EntityType { get; }
}
