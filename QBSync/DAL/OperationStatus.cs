/*
 * Names three kinds of row change: add, update and delete.
 */
namespace QBSync.DAL;

public enum OperationStatus
{
    Add,
    Update,
    Delete
}
