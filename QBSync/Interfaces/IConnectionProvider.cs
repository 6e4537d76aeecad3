/*
 * Declares asynchronous loading, saving and validation of connection settings, and fetching a
 * connection string.
 */
using QBSync.Modules.Connection;

namespace QBSync.Interfaces;

public interface IConnectionProvider
{
    Task<ConnectionSettings> Load();
    Task Save(ConnectionSettings settings);
    Task<bool> IsValid();
    Task<string> GetConnectionString();
}
