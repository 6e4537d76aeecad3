using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;

namespace QBSync.Modules.Connection;

public class ConnectionSettings
{
    /// <summary>Database backend.</summary>
    public DatabaseProvider Provider { get; set; }

    /// <summary>Path to the .db file when <see cref="Provider"/> is Sqlite. Empty means the per-user default.</summary>
    public string? FilePath { get; set; }

    /// <summary>Server host, only when <see cref="Provider"/> is SqlServer.</summary>
    public string? Server { get; set; }

    /// <summary>Database name, only when <see cref="Provider"/> is SqlServer.</summary>
    public string? Database { get; set; }

    /// <summary>SQL <c>UserId</c>, only when <see cref="Provider"/> is SqlServer.</summary>
    public string? UserId { get; set; }

    /// <summary>Password paired with <see cref="UserId"/>.</summary>
    public string? Password { get; set; }

    /// <summary>
    /// Resolves to the database connection string for whichever backend is selected.
    /// </summary>
    public string ConnectionString => Provider != DatabaseProvider.Sqlite
        ? SqlServerConnectionString
        : SqliteConnectionString;

    /// <summary>Default per-user path used when no custom SQLite file has been chosen yet.</summary>
    public static string DefaultSqliteFile => Path.Combine(Const.AppDataFolder, "qbsync.db");

    /// <summary>Where the SQLite database actually lives, with <see cref="DefaultSqliteFile"/> as fallback.</summary>
    public string SqliteFile => string.IsNullOrWhiteSpace(FilePath) ? DefaultSqliteFile : FilePath;

    /// <summary>
    /// ReadWriteCreate creates the file if it is absent, so opening succeeds even before a database
    /// exists.
    /// </summary>
    private string SqliteConnectionString => new SqliteConnectionStringBuilder
    {
        DataSource = SqliteFile,
        Mode = SqliteOpenMode.ReadWriteCreate,
        Cache = SqliteCacheMode.Shared,
    }.ToString();

    /// <summary>
    /// Null fields become empty strings because the builder rejects null. ConnectTimeout is in
    /// seconds, so a failing check returns after about 10 seconds. Encryption is mandatory, so the
    /// server must accept an encrypted connection.
    /// </summary>
    private string SqlServerConnectionString => new SqlConnectionStringBuilder
    {
        DataSource = Server ?? string.Empty,
        InitialCatalog = Database ?? string.Empty,
        UserID = UserId ?? string.Empty,
        Password = Password ?? string.Empty,
        ConnectTimeout = 10,
        Encrypt = SqlConnectionEncryptOption.Mandatory,
    }.ToString();
}
