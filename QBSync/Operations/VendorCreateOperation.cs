/*
 * Sends vendors queued locally with Status Add to QuickBooks in batches of MaxProcessCount, then
 * writes the returned data back. RunAsync splits the queue and hands each batch to ProcessBatch.
 * ProcessBatch sends one VendorAdd request per vendor, pairs each response with its vendor by
 * position and keeps only those with status code 0. It then adds three data extension values
 * through SetCustomFieldsAsync and updates the local rows in a single transaction. Cancellation is
 * checked only between batches, so a batch already started runs to the end.
 */
using RepoDb;
using System.Linq.Expressions;
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Quickbooks;
using QuickbooksLib;
using System.Data;

namespace QBSync.Operations
{
    public class VendorCreateOperation : QuickbooksOperation<Vendor>
	{
		public VendorCreateOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : base(quickbooksContext, api, syncRepository)
		{
		}
	
		public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
		{
			progress.Report("Retrieving Vendors to Create...");
			var items = await SyncRepository.QueryAsync<Vendor>(new[]
			{
				new QueryField(nameof(Vendor.Status), OperationStatus.Add),
			});

			// An empty queue returns before any count is reported or a request is built.
			if (!items.Any()) return;

			progress.Report($"Found {items.Count()} Vendors to Create...");
			// Chunk yields arrays of at most MaxProcessCount items: if it were 100, then 250
			// vendors would go out as 100, 100 and 50.
			foreach (var batch in items.Chunk(MaxProcessCount))
			{
				cancellationToken.ThrowIfCancellationRequested();
				await ProcessBatch(batch);
			}
		}

		private async Task ProcessBatch(Vendor[] batch)
		{
			var parser = new VendorParser();
			// GetResults is synchronous, so it runs on a worker thread to keep the caller free.
			var 	responses = await Task.Run(() => new VendorCreateRequest(QuickbooksContext, parser).GetResults(batch));
			// Zip pairs each vendor with its response by position and stops at the shorter
			// sequence. Vendors with a non-zero status get no local update and keep their Add
			// status, so the next run picks them up again.
			var results = batch
				.Zip(responses,
					(vendor, result) => new VendorResult
					{
						Vendor = vendor,
						Result = result
					})
				.Where(i => i.Result.StatusCode == 0)
				.ToList();

			if (!results.Any()) return;
			// Data extensions are added only for vendors QuickBooks accepted, because each needs
			// the ListID from the add response.
			await SetCustomFieldsAsync(results);

			// The returned vendor was parsed from an add request sent before any data extensions
			// existed. Copying the local values keeps them from being lost in the update below.
			foreach (var result in results)
			{
				result.Result.Data.CustomField4 = result.Vendor.CustomField4;
				result.Result.Data.CustomField5 = result.Vendor.CustomField5;
				result.Result.Data.CustomField6 = result.Vendor.CustomField6;
			}

			using var connection = await SyncRepository.CreateConnectionAsync();
			using var transaction = connection.BeginTransaction();

			try
			{
				foreach (var result in results)
				{
					// The row is found by its local ListID and overwritten with the returned data,
					// which carries the ListID from QuickBooks.
					await SyncRepository.UpdateAsync(result.Result.Data, transaction, 
						new QueryField(nameof(Vendor.ListID), result.Vendor.ListID));
				}

				transaction.Commit();
			}
			catch
			{
				// Any failure undoes every update in the batch and the exception is rethrown to the
				// caller.
				transaction.Rollback();
				throw;
			}
		}
		/// <summary>
		/// Builds three DataExtAdd entries per vendor, one each for "Entry Method", "New from
		/// Database" and "PersonId". Two vendors therefore give six entries. The responses are not
		/// read here.
		/// </summary>
		private async Task SetCustomFieldsAsync(List<VendorResult> results)
		{
			var requests = results
				.SelectMany(i =>
				{
					return new List<(string ListId, string DataExtName, string DataExtValue)>
					{
						(i.Result.Data.ListID, "Entry Method", i.Vendor.CustomField4),
						(i.Result.Data.ListID, "New from Database", i.Vendor.CustomField5),
						(i.Result.Data.ListID, "PersonId", i.Vendor.CustomField6),

					};
				})
				.Select(i => new DataExtModel
				{
					DataExtType = "Vendor",
					DataExtName = i.DataExtName,
					DataExtValue = i.DataExtValue,
					ListId = i.ListId,
				})
				.ToList();

			var parser = new DataExtParser();
			await Task.Run(() =>
				new DataExtAddRequest(QuickbooksContext, parser).GetResults(requests));
		}

		public override string Group => "Vendor";

		public override QuickbooksOperationType OperationType => QuickbooksOperationType.Create;

		public override QuickbooksEntityType EntityType => QuickbooksEntityType.List;

		/// <summary>
		/// Keeps the local vendor, whose ListID and custom fields are needed later, next to the
		/// QuickBooks response for the same vendor.
		/// </summary>
		private class VendorResult
		{
			public Vendor Vendor { get; set; } = null!;

			public QuickbooksResponse<Vendor> Result { get; set; } = null!;
		}
	}
}
