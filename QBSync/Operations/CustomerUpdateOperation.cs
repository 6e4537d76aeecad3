/*
 * Sends staged customer edits to QuickBooks and writes the accepted results back to the local
 * store. RunAsync reads every stored Customer whose Status is Update, sorts them by Sublevel and
 * hands them to ProcessBatch in chunks of MaxProcessCount. ProcessBatch first fills in
 * EditSequence through LoadEditSequenceAsync, then sends a single modify request for the chunk. It
 * stores the records that QuickBooks returned inside one transaction.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.Queries;
using QBSync.Quickbooks;
using QuickbooksLib;
using RepoDb;

namespace QBSync.Operations
{
	public class CustomerUpdateOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : QuickbooksOperation<Customer>(quickbooksContext, api, syncRepository)
	{
		public override async Task RunAsync(OperationFilter? filter, IProgress<string> progress, CancellationToken cancellationToken = default)
		{
			progress.Report("Retrieving Customers to Update...");

			var pendingCustomers = await SyncRepository.QueryAsync<Customer>(new[] { new QueryField("Status", OperationStatus.Update) });

			if (!pendingCustomers.Any())
				return;

			progress.Report($"Found {pendingCustomers.Count()} Customers to Update...");

			// Sorting by Sublevel puts top-level customers ahead of their sub-customers. When
			// there are more than MaxProcessCount records, the shallower ones go out in earlier
			// batches.
			pendingCustomers = pendingCustomers.OrderBy(i => i.Sublevel).ToList();

			foreach (var batch in pendingCustomers.Chunk(MaxProcessCount))
			{
				cancellationToken.ThrowIfCancellationRequested();

				await ProcessBatch(batch);
			}
		}

		private async Task ProcessBatch(Customer[] batch)
		{
			await LoadEditSequenceAsync(batch);

			var parser = new CustomerParser();
			var responses = await Task.Run(()
				=> new CustomerUpdateRequest(QuickbooksContext, parser).GetResults(batch));

			// Zip pairs each customer with its response by position and stops at the shorter list.
			// Only a StatusCode of 0 counts as success, so any row that QuickBooks refused is left
			// as it was.
			var results = batch.Zip(responses, (customer, result) => new { Customer = customer, Result = result })
				.Where(i => i.Result.StatusCode == 0)
				.ToList();

			if (!results.Any())
				return;

			using var connection = await SyncRepository.CreateConnectionAsync();
			using var transaction = connection.BeginTransaction();

			try
			{
				foreach (var item in results)
				{
					// The stored row whose ListID matches the sent customer is overwritten with
					// the record that QuickBooks returned.
					await SyncRepository.UpdateAsync(item.Result.Data!, transaction, new QueryField("ListID", item.Customer.ListID));
				}

				transaction.Commit();
			}
			catch
			{
				// Any exception rolls back every write in this batch and is not rethrown, so the
				// run goes on with the next batch.
				transaction.Rollback();
			}
		}

		/// <summary>
		/// Quickbooks requires EditSequence to update and it's not saved in the database.
		/// </summary>
		private async Task LoadEditSequenceAsync(IEnumerable<Customer> pendingCustomers)
		{
			var listIDs = pendingCustomers.Select(i => i.ListID).ToList();

			var existings = await Task.Run(()
				=> new QuickbooksEntityQuery(QuickbooksContext).GetResults(Group, listIDs));

			// The dictionary maps each returned ListID to its current EditSequence, so each
			// customer can be matched in one lookup.
			var existingDict = existings.ToDictionary(i => i.ListID, i => i.EditSequence);

			foreach (var customer in pendingCustomers)
			{
				// Customers that QuickBooks did not return keep whatever EditSequence they already
				// had.
				if (existingDict.TryGetValue(customer.ListID, out var editSequence))
				{
					customer.EditSequence = editSequence;
				}
			}
		}

		public override string Group =>
			"Customer";

		public override QuickbooksOperationType OperationType =>
			QuickbooksOperationType.Update;

		public override QuickbooksEntityType EntityType =>
			QuickbooksEntityType.List;
	}
}
