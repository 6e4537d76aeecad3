/*
 * Copies customers from QuickBooks into the core system one page at a time. A CustomerPagerFilter
 * built from the operation filter drives a CustomerPager, and each page that is not empty is
 * posted to the "customers" endpoint as DTOs.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Modules.Api;
using QBSync.Quickbooks;
using QuickbooksLib;

namespace QBSync.Operations
{
	public class CustomerSyncOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : QuickbooksOperation<Models.Customer>(quickbooksContext, api, syncRepository)
	{
		public override async Task RunAsync(OperationFilter? filter, IProgress<string> progress, CancellationToken cancellationToken = default)
		{
			var parser = new CustomerParser();
			var pagerFilter = GetPagerFilter<CustomerPagerFilter>(filter);

			progress.Report("Syncing Customers...");

			var pager = new CustomerPager(QuickbooksContext);

			// The do-while always fetches at least one page; after that, the loop runs for as long
			// as the pager reports IsRunning.
			do
			{
				// Cancellation is checked only between pages, so a page that has already started
				// is fetched and posted in full.
				cancellationToken.ThrowIfCancellationRequested();

				var records = await Task.Run(() => pager.Next(parser, pagerFilter));

				if (records.Any())
				{
					progress.Report($"Saving {records.Count()} Customers... Remaining: {pager.RemainingCount}");

					await Api.PostAsync("customers", records.Select(i => i.ToDto()), cancellationToken);
				}
			}
			while (pager.IsRunning);
		}

		public override string Group =>
			"Customer";

		public override QuickbooksOperationType OperationType =>
			QuickbooksOperationType.Sync;

		public override QuickbooksEntityType EntityType =>
			QuickbooksEntityType.List;
	}
}
