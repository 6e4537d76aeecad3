/*
 * Thrown by the pager when a query response carries a status code it does not accept. The message
 * has the form "code - message".
 */
using System.Runtime.Serialization;

namespace QuickbooksLib.Exceptions;

[Serializable]
public class QuickbooksRequestException : Exception
{
    public QuickbooksRequestException()
    {
    }

    public QuickbooksRequestException(string message) : base(message)
    {
    }

    public QuickbooksRequestException(string message, Exception inner) : base(message, inner)
    {
    }

    protected QuickbooksRequestException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
    { }
}
