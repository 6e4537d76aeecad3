/*
 * Binds the generic list cleanup operation to Customer records under the "Customer" group. All
 * cleanup behaviour comes from ListCleanupOperation, and the constructor only passes on the
 * QuickBooks context, the API client and the sync repository.
 */
using QBSync.DAL;
using QBSync.Interfaces;
using QBSync.Models;
using QBSync.Operations.ListDel;
using QBSync.Quickbooks;
using QuickbooksLib;
using RepoDb;
using RepoDb.Enumerations;
using RepoDb.Extensions;
using System.ComponentModel.DataAnnotations;
using Autofac;
using RepoDb.Interfaces;
using QBSync.Services.QuickbooksSync;
using QBSync.Operations.ListDel.Request;

namespace QBSync.Operations
{
    public class CustomerCleanupOperation : ListCleanupOperation<Customer>
    {
        public CustomerCleanupOperation(
            IQuickbooksContext quickbooksContext,
            IQbSyncApiClient api,
            IQBSyncRepository syncRepository
        ) : base(quickbooksContext, api, syncRepository)
        {
        }

        public override string Group => "Customer";
    }
}
