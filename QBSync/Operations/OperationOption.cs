/*
 * Pairs a display name with the Type of an operation class.
 */
namespace QBSync.Operations;
public class OperationOption
{
    public string Name { get; set; }
    public Type OperationType { get; set; }
}
