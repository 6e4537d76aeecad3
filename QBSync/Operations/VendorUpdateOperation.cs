/*
 * Pushes locally edited vendors to QuickBooks. RunAsync reads vendors with status Update from the
 * sync repository and handles them in chunks of MaxProcessCount. Each chunk refreshes EditSequence
 * values, sends VendorMod requests and writes three custom fields for the vendors QuickBooks
 * accepted. It then saves the returned vendor records back to the repository inside one
 * transaction.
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
    public class VendorUpdateOperation : QuickbooksOperation<Vendor>
    {
        public VendorUpdateOperation(IQuickbooksContext quickbooksContext, IQbSyncApiClient api, IQBSyncRepository syncRepository) : base(quickbooksContext, api, syncRepository) { }
        public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
        {
            progress.Report($"Retrieving Vendors to Update...");

            var pendingVendors = await SyncRepository.QueryAsync<Vendor>(new QueryField(nameof(Vendor.Status), OperationStatus.Update));

            if (!pendingVendors.Any())
                return;

            progress.Report($"Found {pendingVendors.Count()} Vendors to Update...");

            // Cancellation is checked only between chunks, so a chunk already sent finishes before
            // the token is honoured.
            foreach (var vendorChunk in pendingVendors.Chunk(MaxProcessCount))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await ProcessBatch(vendorChunk);
            }
        }

        private async Task ProcessBatch(Vendor[] batch)
        {
            // QuickBooks rejects a modify whose EditSequence is stale, so the current value is
            // fetched just before sending. Vendors absent from the query result keep their stored
            // value.
            await LoadEditSequenceAsync(batch);

            var parser = new VendorParser();

            var responses = await Task.Run(() => new VendorUpdateRequest(QuickbooksContext, parser).GetResults(batch));
            // Zip pairs each vendor with the response at the same position, so one response per
            // vendor in batch order is assumed. Responses with a nonzero status code are dropped,
            // and those vendors are not saved.
            var results = batch.Zip(responses, (vendor, result) => new VendorResult()
            {
                Vendor = vendor,
                Result = result
            }).Where(i => i.Result.StatusCode == 0).ToList();

            if (!results.Any())
                return;

            await SetCustomFieldsAsync(results);

            // The row saved locally is the QuickBooks response, so the three custom field values
            // are copied onto it from the local vendor.
            foreach (var r in results)
            {
                r.Result.Data.CustomField4 = r.Vendor.CustomField4;
                r.Result.Data.CustomField5 = r.Vendor.CustomField5;
                r.Result.Data.CustomField6 = r.Vendor.CustomField6;
            }

            using var connection = await SyncRepository.CreateConnectionAsync();
            using var transaction = connection.BeginTransaction();

            try
            {
                // Each update matches on the local vendor's ListID and writes the response object
                // over the stored row.
                foreach (var i in results)
                    await SyncRepository.UpdateAsync<Vendor>(i.Result.Data, transaction, new QueryField(nameof(Vendor.ListID), i.Vendor.ListID));

                transaction.Commit();
            }
            catch
            {
                // A failed save rolls back the whole chunk and the error is rethrown to the caller.
                transaction.Rollback();
                throw;
            }
        }
        private async Task LoadEditSequenceAsync(IEnumerable<Vendor> pendingVendors)
        {
            var listIDs = pendingVendors.Select(i => i.ListID).ToList();
            var queryResponse = await Task.Run(() => new QuickbooksEntityQuery(QuickbooksContext).GetResults(Group, listIDs));

            // ToDictionary throws if the query returns the same ListID twice.
            var editSequences = queryResponse.ToDictionary(i => i.ListID, i => i.EditSequence);

            foreach (var item in pendingVendors)
            {
                if (editSequences.TryGetValue(item.ListID, out var retrievedEditSequence))
                    item.EditSequence = retrievedEditSequence;
            }
        }
        private async Task SetCustomFieldsAsync(List<VendorResult> results)
        {
            // Each accepted vendor yields three DataExt requests, so a chunk with 10 successes
            // sends 30 custom-field modifications. Their responses are not read.
            var requests = results.SelectMany(i => new[]
            {
                (i.Result.Data.ListID, "Entry Method", i.Vendor.CustomField4),
                (i.Result.Data.ListID, "New from Database", i.Vendor.CustomField5),
                (i.Result.Data.ListID, "PersonId", i.Vendor.CustomField6)
            }).Select(i => new DataExtModel
            {
                DataExtType = "Vendor",
                DataExtName = i.Item2,
                DataExtValue = i.Item3,
                ListId = i.Item1,
            }).ToList();

            var parser = new DataExtParser();
            await Task.Run(() => new DataExtModRequest(QuickbooksContext, parser).GetResults(requests));
        }
        public override string Group => nameof(Vendor);
        public override QuickbooksOperationType OperationType => QuickbooksOperationType.Update;
        public override QuickbooksEntityType EntityType => QuickbooksEntityType.List;
        private class VendorResult
        {
            public Vendor Vendor { get; set; }
            public QuickbooksResponse<Vendor> Result { get; set; }
        }
    }
}
