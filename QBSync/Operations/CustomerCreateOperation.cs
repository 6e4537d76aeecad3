/*
 * Adds to QuickBooks the customers that the sync repository marks with status Add, then writes
 * what QuickBooks returns back into the repository. RunAsync orders the customers by parent depth
 * and sends them in chunks of MaxProcessCount. ProcessBatch sends one chunk, keeps only the
 * responses with status code 0, and updates the matching rows in one transaction per chunk.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Quickbooks;
using QBSync.Services.QuickbooksSync;
using QuickbooksLib;
using RepoDb;
using RepoDb.Enumerations;
using System.Data;

namespace QBSync.Operations
{
    public class CustomerCreateOperation : QuickbooksOperation<Customer>
    {
        public CustomerCreateOperation(
            IQuickbooksContext quickbooksContext,
            IQbSyncApiClient api,
            IQBSyncRepository syncRepository
        ) : base(quickbooksContext, api, syncRepository)
        {
        }

        public override async Task RunAsync(OperationFilter filter, IProgress<string> progress, CancellationToken cancellationToken = default)
        {
            progress.Report($"Retrieving Customers to Create...");
            var customers = await this.SyncRepository.QueryAsync<Customer>(new[] { new QueryField(nameof(Entities.Customer.Status), OperationStatus.Add) });

            if (!customers.Any())
                return;

            progress.Report($"Found {customers.Count()} Customers to Create...");
            // OrderBy is stable. Customers with no parent (0) come before children of "A" (1),
            // which come before children of "A:B" (2), so a parent is sent no later than its
            // sub-customers.
            customers = customers.OrderBy(i => GetSublevel(i)).ToList();
            foreach (var batch in customers.Chunk(base.MaxProcessCount))
            {
                cancellationToken.ThrowIfCancellationRequested();
                await this.ProcessBatch(batch);
            }
        }

        private async Task ProcessBatch(Customer[] batch)
        {
            // process
            var parser = new CustomerParser();
            // Results are paired with customers by position, which relies on the responses
            // arriving in request order. Zip stops at the shorter sequence. Customers whose add
            // failed are not updated here.
            var results = (await Task.Run(() => new CustomerCreateRequest(this.QuickbooksContext, parser).GetResults(batch)))
                .Zip(batch, (result, customer) => new { customer, result })
                .Where(i => i.result.StatusCode == 0).ToList();

            if (!results.Any())
                return;

            using var connection = await this.SyncRepository.CreateConnectionAsync();
            using var transaction = connection.BeginTransaction();
            // All updates in a chunk commit together. On any error the chunk's updates roll back
            // and the exception ends the run, while earlier chunks stay committed.
            try
            {
                foreach (var result in results)
                {
                    // The row is found by the ListID the customer held before the add and is
                    // overwritten with the customer parsed from the response.
                    await SyncRepository.UpdateAsync<Customer>(result.result.Data, transaction,
                        new QueryField(nameof(Customer.ListID), result.customer.ListID));
                }

                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Depth is one more than the number of colons in the parent's full name. For example, "A"
        /// gives 1, "A:B" gives 2, and no parent gives 0.
        /// </summary>
        private static int GetSublevel(Customer customer)
        {
            return string.IsNullOrEmpty(customer.ParentRef_FullName) ? 0 : customer.ParentRef_FullName.Count(i => i == ':') + 1;
        }

        public override string Group => "Customer";
        public override QuickbooksOperationType OperationType => QuickbooksOperationType.Create;
        public override QuickbooksEntityType EntityType => QuickbooksEntityType.List;
    }
}
