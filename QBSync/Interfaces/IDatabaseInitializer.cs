/*
 * Declares schema setup for a database from its connection string. One overload also takes the
 * provider kind, and both accept optional progress messages and cancellation.
 */
using QBSync.Modules.Connection;

namespace QBSync.Interfaces;

public interface IDatabaseInitializer
{
    Task EnsureSchemaAsync(string connectionString, IProgress<string>? progress = null,
        CancellationToken cancellationToken = default);

    Task EnsureSchemaAsync(DatabaseProvider provider, string connectionString, IProgress<string>? progress = null,
        CancellationToken cancellationToken = default);
}
