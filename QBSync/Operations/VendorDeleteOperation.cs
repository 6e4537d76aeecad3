/*
 * Removes vendors queued locally with Status Delete from QuickBooks in batches of MaxProcessCount.
 * After each batch, it deletes the local rows whose removal QuickBooks confirmed. Each batch sends
 * ListDel requests, pairs the responses with vendors by position and keeps only those with status
 * code 0. The local deletes share one transaction. Vendors that QuickBooks rejected keep their
 * local row and are queued again on the next run.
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
    public class VendorDeleteOperation : QuickbooksOperation<Vendor>
	{
		public VendorDeleteOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : base(quickbooksContext, api, syncRepository)
		{
		}
	
		public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
		{
			progress.Report("Retrieving Vendors to Delete...");
			var items = await SyncRepository.QueryAsync<Vendor>(new[]
			{
				new QueryField(nameof(Vendor.Status), OperationStatus.Delete),
			});

			if (!items.Any()) return;

			progress.Report($"Found {items.Count()} Vendors to Delete...");
			foreach (var batch in items.Chunk(MaxProcessCount))
			{
				cancellationToken.ThrowIfCancellationRequested();
				await ProcessBatch(batch);
			}
		}

		private async Task ProcessBatch(Vendor[] batch)
		{
			var parser = new VendorDeleteParser();
			var responses = await Task.Run(() => new VendorDeleteRequest(QuickbooksContext, parser).GetResults(batch));
			// Pairing is by position, so it depends on responses coming back in request order. Any
			// surplus on either side is dropped by Zip.
			var results = batch
				.Zip(responses,
					(vendor, result) => new
					{
						Vendor = vendor,
						Result = result
					})
				.Where(i => i.Result.StatusCode == 0)
				.ToList();

			if (!results.Any()) return;

			using var connection = await SyncRepository.CreateConnectionAsync();
			using var transaction = connection.BeginTransaction();

			try
			{
				foreach (var result in results)
				{
					// Deletes the local row by the vendor's ListID.
					await SyncRepository.DeleteAsync<Vendor>(result.Vendor.ListID, transaction);
				}

				transaction.Commit();
			}
			catch
			{
				// A failed local delete rolls back the whole batch and is rethrown, as those
				// vendors are already gone from the accounting file.
				transaction.Rollback();
				throw;
			}
		}

		public override string Group => "Vendor";

		public override QuickbooksOperationType OperationType => QuickbooksOperationType.Delete;

		public override QuickbooksEntityType EntityType => QuickbooksEntityType.List;
	}
}
