/*
 * Pulls vendors from QuickBooks one page at a time and posts each non-empty page to the API's
 * "vendors" endpoint as DTOs. The paging window comes from the operation filter through
 * GetPagerFilter. The do-while loop always requests at least one page and continues for as long as
 * the pager reports it is running.
 */
using RepoDb;
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Quickbooks;
using QBSync.Modules.Api;
using QuickbooksLib;

namespace QBSync.Operations
{
	public class VendorSyncOperation : QuickbooksOperation<Vendor>
	{
		public VendorSyncOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : base(quickbooksContext, api, syncRepository)
		{
		}
	
		public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
		{
			var parser = new VendorParser();
			var pagerFilter = GetPagerFilter<VendorPagerFilter>(filter);

			progress.Report($"Syncing Vendors...");
			var pager = new VendorPager(QuickbooksContext);
			do
			{
				// Cancellation is checked before each page, so a page already fetched is still
				// posted.
				cancellationToken.ThrowIfCancellationRequested();
				// Next is synchronous and runs on a worker thread; the same pager instance carries
				// the paging position between calls.
				var vendors = await Task.Run(() => pager.Next(parser, pagerFilter));

				if (vendors.Any())
				{
					progress.Report($"Saving {vendors.Count()} Vendors... Remaining: {pager.RemainingCount}");
                    await Api.PostAsync("vendors", vendors.Select(i=> i.ToDto()), cancellationToken);
				}
			} while (pager.IsRunning);
		}

		public override string Group => "Vendor";

		public override QuickbooksOperationType OperationType => QuickbooksOperationType.Sync;

		public override QuickbooksEntityType EntityType => QuickbooksEntityType.List;
	}
}
