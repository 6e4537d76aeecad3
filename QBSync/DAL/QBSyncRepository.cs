/*
 * Gives RepoDb data access to a SQL Server database whose connection string is loaded from the
 * connection provider and cached after the first successful load. CreateConnectionAsync opens a
 * new connection on every call. QueryAsync disposes the connection it opens. Update and delete run
 * on the connection of the transaction the caller passes in. SaveAsync uses that transaction's
 * connection when one is given; otherwise it opens its own connection and disposes it afterwards.
 * A custom statement builder builds the UPDATE text and refuses merge and batch-query generation.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using QBSync.Interfaces;
using QBSync.Modules.Connection;
using RepoDb;
using RepoDb.Interfaces;
using RepoDb.StatementBuilders;

namespace QBSync.DAL;

public interface IQBSyncRepository
{
    Task<IDbConnection> CreateConnectionAsync();
    Task<IEnumerable<T>> QueryAsync<T>(params QueryField[] fields) where T : class;
    Task UpdateAsync<T>(T entity, IDbTransaction txn, QueryField where) where T : class;
    Task DeleteAsync<T>(string id, IDbTransaction txn) where T : class;
    Task SaveAsync<T>(IEnumerable<T> entities, IDbTransaction? txn = null, IEnumerable<Field>? qualifiers = null) where T : class;
}

public class QBSyncRepository : IQBSyncRepository
{
    /// <summary>
    /// Stays empty until CreateConnectionAsync loads settings successfully, and is read and written
    /// only under _mutex.
    /// </summary>
    private string _connectionString = null!;
    /// <summary>
    /// Count of 1, so only one caller at a time can check and load the connection string.
    /// </summary>
    private readonly SemaphoreSlim _mutex = new(1);
    private readonly IConnectionProvider _connectionProvider;

    public QBSyncRepository(IConnectionProvider connectionProvider)
    {
        _connectionProvider = connectionProvider;
    }

    public async Task<IDbConnection> CreateConnectionAsync()
    {
        await _mutex.WaitAsync().ConfigureAwait(false);

        try
        {
            // The check runs inside the lock, so callers that arrive together on the first call
            // load settings only once and the rest reuse the cached string.
            if (string.IsNullOrEmpty(_connectionString))
            {
                var settings = await _connectionProvider.Load().ConfigureAwait(false);

                // On this throw _connectionString stays empty, so the next call loads the settings
                // again.
                if (settings.Provider != DatabaseProvider.SqlServer)
                    throw new InvalidOperationException(
                        "This operation reads its work queue from a SQL Server database, and this installation is " +
                        "using a local file. Point Database Settings at a SQL Server to use it, or remove this job " +
                        "from the schedule.");

                _connectionString = settings.ConnectionString;
            }
        }
        finally
        {
            // Released in finally so that a failing Load or the provider check cannot leave the
            // semaphore held and block every later call.
            _mutex.Release();
        }

        // Each call gets a fresh open connection, which the caller owns and must dispose.
        IDbConnection sqlConnection = new SqlConnection(_connectionString);
        return await sqlConnection.EnsureOpenAsync().ConfigureAwait(false);
    }

    public async Task<IEnumerable<T>> QueryAsync<T>(params QueryField[] fields) where T : class
    {
        // The connection is disposed when the query finishes.
        using var connection = await CreateConnectionAsync();
        return await connection.QueryAsync<T>(
            new QueryGroup(fields)
        ).ConfigureAwait(false);
    }

    public async Task UpdateAsync<T>(T entity, IDbTransaction txn, QueryField @where) where T : class
    {
        // Marks the caller's QueryField for update so its WHERE parameter is named apart from the
        // SET parameter of the same column; this changes the object that was passed in.
        @where.IsForUpdate();
        // Runs on txn.Connection so the update joins the caller's transaction. The custom builder
        // below supplies the UPDATE text.
        await txn.Connection.UpdateAsync(entity, @where, transaction: txn,
            statementBuilder: new QBSyncStatementBuilder(),
            traceKey: "Update"
        ).ConfigureAwait(false);
    }

    public async Task DeleteAsync<T>(string id, IDbTransaction txn) where T : class
    {
        await txn.Connection.DeleteAsync<T>(id, transaction: txn, traceKey: "Delete")
            .ConfigureAwait(false);
    }

    public async Task SaveAsync<T>(IEnumerable<T> entities, IDbTransaction? txn = null, IEnumerable<Field>? qualifiers = null) where T : class
    {
        // With a transaction its connection is used and left open. Without one a new connection is
        // opened here.
        var connection = txn?.Connection ?? await CreateConnectionAsync();
        
        try
        {
            // Merges in batches of 10. Null qualifiers leave RepoDb to match on the primary key,
            // and the field list omits Status.
            await connection.MergeAllAsync(entities, qualifiers, 10, GetFields<T>(), transaction: txn, 
                traceKey: "MergeAll"
            ).ConfigureAwait(false);
        }
        finally
        {
            // Disposes only a connection opened in this method and never the connection of a
            // transaction the caller passed in.
            if(txn is null) connection.Dispose();
        }
    }

    private static IEnumerable<Field> GetFields<T>() where T : class
    {
        // For an entity with Id, Name and Status, only Id and Name are merged, so the stored
        // Status column is left as it was. The match is exact and case-sensitive.
        return FieldCache.Get<T>().Where(i => i.Name != "Status").ToArray();
    }
}

/// <summary>
/// Uses SQL Server settings. Only CreateUpdate returns SQL; merge, merge-all and batch-query
/// requests throw NotSupportedException.
/// </summary>
internal sealed class QBSyncStatementBuilder : BaseStatementBuilder
{
    public QBSyncStatementBuilder() : base(DbSettingMapper.Get<SqlConnection>(), new RepoDb.Resolvers.SqlServerConvertFieldResolver(), new RepoDb.Resolvers.ClientTypeToAverageableClientTypeResolver())
    {
    }

    public override string CreateMerge(string tableName, IEnumerable<Field> fields, IEnumerable<Field>? qualifiers = null, DbField? primaryField = null, DbField? identityField = null, string? hints = null)
    {
        throw new NotSupportedException();
    }

    public override string CreateMergeAll(string tableName, IEnumerable<Field> fields, IEnumerable<Field>? qualifiers = null, int batchSize = 10, DbField? primaryField = null, DbField? identityField = null, string? hints = null)
    {
        throw new NotSupportedException();
    }

    public override string CreateUpdate(string tableName, IEnumerable<Field> fields, QueryGroup? where = null, DbField? primaryField = null, DbField? identityField = null, string? hints = null)
    {
        // Builds UPDATE on the table, followed by any hints, then SET for every field passed in
        // and the WHERE from the query group. The primary and identity field arguments are not
        // used, so no field is dropped from SET.
        return new QueryBuilder()
            .Clear()
            .Update()
            .TableNameFrom(tableName, DbSetting)
            .HintsFrom(hints)
            .Set()
            .FieldsAndParametersFrom(fields, 0, DbSetting)
            .WhereFrom(where, DbSetting)
            .End()
            .GetString();
    }

    public override string CreateBatchQuery(string tableName, IEnumerable<Field> fields, int page, int rowsPerBatch, IEnumerable<OrderField>? orderBy = null, QueryGroup? where = null, string? hints = null)
    {
        throw new NotSupportedException();
    }
}
