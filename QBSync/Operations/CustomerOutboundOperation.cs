using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Modules.Api.Dtos;
using QBSync.Quickbooks;
using QBSync.DAL;
using QBSync.Operations.Queries;
using QuickbooksLib;

namespace QBSync.Operations;

/// <summary>
/// Sends customers from the core system up to QuickBooks.
///
/// If QuickBooks already has a customer under that name, we just record
/// where it stands instead of creating a duplicate.
/// </summary>
public class CustomerOutboundOperation(
    IQuickbooksContext quickbooksContext,
    IQbSyncApiClient api,
    IQBSyncRepository syncRepository)
    : QuickbooksOperation<Customer>(quickbooksContext, api, syncRepository)
{
	public override async Task RunAsync(OperationFilter? filter, IProgress<string> progress, CancellationToken cancellationToken = default)
	{
		progress.Report("Checking for customers to send to QuickBooks...");

		// Only customer-like entity types are handled here; any other claimed items are dropped
		// from this run and never reported back from this operation.
		var work = (await Api.ClaimOutboundAsync(MaxProcessCount, cancellationToken))
			.Where(w => IsCustomerLike(w.EntityType))
			.ToList();

		// Nothing claimed means nothing to report, so the API is not called.
		if (work.Count == 0) return;

		progress.Report($"Sending {work.Count} customer(s) to QuickBooks...");

		foreach (var item in work)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// GetResults() opens the connection and runs the request; running it
			// off the UI thread keeps the screen from freezing.
			var result = await Task.Run(() => Push(item), cancellationToken);

			// Each result is reported as soon as it is known, so items already pushed are not lost
			// if a later item is cancelled.
			await Api.ReportOutboundAsync(result, cancellationToken);
		}
	}

	/// <summary>
	/// Organizations, branches and people all map onto QuickBooks customers.
	/// </summary>
	private static bool IsCustomerLike(string? entityType) =>
		entityType == "Customer" || entityType == "Organization"
		|| entityType == "OrganizationBranch" || entityType == "Person";

	/// <summary>
	/// Never throws — a bad record is reported back rather than
	/// stopping the batch.
	/// </summary>
	private QbSyncOutboundResultDto Push(QbSyncOutboundWorkDto item)
	{
		// Failures and exceptions are returned as results, so one bad record never stops the
		// batch.
		try
		{
			if (string.IsNullOrWhiteSpace(item.FullName))
				return Failed(item, "Core sent no name for this record.");

			// Deletes are refused outright; QuickBooks is never asked to remove a customer.
			if (string.Equals(item.Action, "Delete", StringComparison.OrdinalIgnoreCase))
				return Failed(item, "Deleting customers in QuickBooks is not supported.");

			// Already there? Don't create a duplicate. Only adds are looked up; a modify would find
			// the record itself.
			var existing = string.IsNullOrWhiteSpace(item.QbId) ? FindByName(item.FullName) : null;
			// A name match is treated as success, with the existing ListID reported back in place
			// of a new record.
			if (!string.IsNullOrWhiteSpace(existing))
				return Completed(item, existing, item.FullName);

			var parser  = new CustomerParser();
			var request = ToModel(item);
			// A modify needs the record's current EditSequence, or QuickBooks refuses it.
			if (!string.IsNullOrWhiteSpace(item.QbId))
				request.EditSequence = new QuickbooksEntityQuery(QuickbooksContext).GetResults(Group, new[] { item.QbId }).FirstOrDefault()?.EditSequence;
			// A record with no QbId is added; one with a QbId is modified in place.
			var result  = string.IsNullOrWhiteSpace(item.QbId)
				? new CustomerCreateRequest(QuickbooksContext, parser).GetResults(new[] { request })?.FirstOrDefault()
				: new CustomerUpdateRequest(QuickbooksContext, parser).GetResults(new[] { request })?.FirstOrDefault();

			// No result means the outcome in QuickBooks is unknown, not failed, since the request
			// may have gone through.
			if (result == null)
				return Unknown(item, "QuickBooks returned no result for this record.");

			// Any nonzero status is a refusal from QuickBooks.
			if (result.StatusCode != 0)
				return Failed(item, $"QuickBooks refused it (status {result.StatusCode}).");

			var id = result.Data?.ListID;
			if (string.IsNullOrWhiteSpace(id))
				return Unknown(item, "QuickBooks accepted the record but returned no ListID.");

			// The QuickBooks full name is preferred, as it holds the name QuickBooks actually
			// stored.
			return Completed(item, id, result.Data?.FullName ?? item.FullName);
		}
		catch (Exception ex)
		{
			// An exception may come after QuickBooks applied the change, so the outcome is
			// "unknown" rather than "failed".
			return Unknown(item, $"The push did not complete: {ex.Message}");
		}
	}

	private string? FindByName(string fullName)
	{
		var parser  = new CustomerParser();
		var pager   = new CustomerPager(QuickbooksContext);
		// One match is enough to prove the name is taken.
		var matches = pager.Next(parser, new CustomerNameFilter { FullName = fullName, MaxReturned = 1 });
		return matches?.FirstOrDefault()?.ListID;
	}

	private static Customer ToModel(QbSyncOutboundWorkDto item)
	{
		// A colon separates parent from child in a full name, so "Acme:East" becomes Name "East"
		// under parent "Acme". The last colon is used, so "A:B:C" gives parent "A:B".
		var branchDelimiter = item.FullName.LastIndexOf(':');
		return new Customer
		{
			ListID       = item.QbId ?? string.Empty,
			Name         = branchDelimiter >= 0 ? item.FullName[(branchDelimiter + 1)..] : item.FullName,
			ParentRef_FullName = branchDelimiter >= 0 ? item.FullName[..branchDelimiter] : null,
			CompanyName  = item.CompanyName,
			IsActive     = true
		};
	}

	private static QbSyncOutboundResultDto Completed(QbSyncOutboundWorkDto item, string qbId, string fullName) => new()
	{ QueueItemId = item.QueueItemId, Outcome = "completed", QbId = qbId, QbFullName = fullName };

	private static QbSyncOutboundResultDto Failed(QbSyncOutboundWorkDto item, string why) => new()
	{ QueueItemId = item.QueueItemId, Outcome = "failed", Error = why };

	private static QbSyncOutboundResultDto Unknown(QbSyncOutboundWorkDto item, string why) => new()
	{ QueueItemId = item.QueueItemId, Outcome = "unknown", Error = why };

	public override string Group =>
		"Customer";

	public override QuickbooksOperationType OperationType =>
		QuickbooksOperationType.Sync;

	public override QuickbooksEntityType EntityType =>
		QuickbooksEntityType.List;
}
