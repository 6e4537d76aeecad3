/*
 * Deletes from QuickBooks the customers that the sync repository marks with status Delete, then
 * removes their local rows. RunAsync orders the customers deepest first and sends them in chunks
 * of MaxProcessCount. ProcessBatch sends a list-delete for each customer in the chunk, keeps the
 * responses with status code 0, and deletes those rows in one transaction.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Quickbooks;
using QuickbooksLib;
using RepoDb;
using RepoDb.Enumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace QBSync.Operations
{
    public class CustomerDeleteOperation : QuickbooksOperation<Customer>
    {
        public CustomerDeleteOperation(
            IQuickbooksContext quickbooksContext,
            IQbSyncApiClient api,
            IQBSyncRepository syncRepository
        ) : base(quickbooksContext, api, syncRepository)
        {
        }

        public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
        {
            progress.Report($"Retrieving Customers to Delete...");
            var customers = await this.SyncRepository.QueryAsync<Customer>(new[] { new QueryField(nameof(Entities.Customer.Status), OperationStatus.Delete) });

            if (!customers.Any())
                return;

            progress.Report($"Found {customers.Count()} Customers to Delete...");
            // Descending Sublevel sends sub-customers before their parents, for example depth 2,
            // then 1, then 0. Unlike the create path, this uses the stored Sublevel value instead
            // of counting colons.
            customers = customers.OrderByDescending(i => i.Sublevel).ToList();
            foreach (var batch in customers.Chunk(base.MaxProcessCount))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await this.ProcessBatch(batch);
            }
        }

        private async Task ProcessBatch(Customer[] batch)
        {
            // process
            var parser = new CustomerDeleteParser();
            // Results are paired with customers by position and failures are dropped, so a
            // customer whose delete failed keeps its row and its Delete status.
            var results = (await Task.Run(() => new CustomerDeleteRequest(this.QuickbooksContext, parser).GetResults(batch)))
                .Zip(batch, (result, customer) => new { customer, result })
                .Where(i => i.result.StatusCode == 0).ToList();

            if (!results.Any())
                return;

            using var connection = await this.SyncRepository.CreateConnectionAsync();
            using var transaction = connection.BeginTransaction();
            try
            {
                foreach (var result in results)
                {
                    // Each row is removed by the batch customer's ListID. Any failure rolls back
                    // every delete in this chunk and ends the run.
                    await SyncRepository.DeleteAsync<Customer>(result.customer.ListID, transaction);
                }

                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        public override string Group => "Customer";
        public override QuickbooksOperationType OperationType => QuickbooksOperationType.Delete;
        public override QuickbooksEntityType EntityType => QuickbooksEntityType.List;
    }
}
