/*
 * Builds the qbXML envelope around request elements and formats dates for qbXML. The version
 * written into the envelope comes from the context, so it is only meaningful once a session has
 * reported its versions.
 */
using System.Globalization;
using System.Xml.Linq;

namespace QuickbooksLib;

public static class QuickbooksExtensions
{
    public static string BuildRequest(this IQuickbooksContext quickbooksContext, XElement requests, bool stopOnError = true)
    {
        return quickbooksContext.BuildRequest([requests], stopOnError);
    }

    public static string BuildRequest(this IQuickbooksContext quickbooksContext, IEnumerable<XElement> requests, bool stopOnError = true)
    {
        // Null children are skipped by XElement, and the requests are placed inside QBXMLMsgsRq in
        // the order given.
        var doc = new XDocument(
            new XProcessingInstruction("qbxml", $"version=\"{quickbooksContext.LatestSupportedVersion}\""),
            new XElement("QBXML",
                new XElement("QBXMLMsgsRq",
                    new XAttribute("onError", stopOnError ? "stopOnError" : "continueOnError"),
                    requests
                )
            )
        );

        // XDocument.ToString leaves out the XML declaration, so it is prepended here as text.
        return $"<?xml version=\"1.0\" encoding=\"utf-8\"?>{doc}";
    }

    public static string ToQBDateTime(this DateTime value)
    {
        // Local time with its offset, for example 2024-03-05T14:07:09-05:00, in the Gregorian
        // calendar with these separators whatever the current culture.
        return value.ToString(@"yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
    }
}
