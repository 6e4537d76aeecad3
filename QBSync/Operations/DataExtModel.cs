/*
 * Holds a data extension's name, type, value and target list ListId.
 */
namespace QBSync.Operations
{
	public class DataExtModel
	{
		public string? DataExtName { get; set; }

		public string? DataExtType { get; set; }

		public string? DataExtValue { get; set; }

		public string? ListId { get; set; }
	}
}
