/*
 * Thrown when a QuickBooks session cannot be opened or closed, or a request is sent without one.
 * It has the standard constructors plus the serialization one.
 */
using System.Runtime.Serialization;

namespace QuickbooksLib.Exceptions;

[Serializable]
public class QuickbooksConnectionException : Exception
{
    public QuickbooksConnectionException()
    {
    }

    public QuickbooksConnectionException(string message) : base(message)
    {
    }

    public QuickbooksConnectionException(string message, Exception inner) : base(message, inner)
    {
    }

    protected QuickbooksConnectionException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
    { }
}
