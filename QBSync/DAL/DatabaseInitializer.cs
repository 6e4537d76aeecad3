using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;

using QBSync.Interfaces;
using QBSync.Modules.Connection;

using Splat;

namespace QBSync.DAL;

/// <summary>
/// Puts the Quartz tables in place, so a fresh database becomes something the
/// scheduler can open.
/// </summary>
/// <remarks>
/// The check is deliberately narrow: it only asks whether the Quartz tables are
/// there. If they are not, the whole script runs.
/// </remarks>
public class DatabaseInitializer : IDatabaseInitializer, IEnableLogger
{
    // The table the SQL Server script creates first. If it is missing, nothing
    // else from that script exists either, and running it is safe.
    private const string QuartzProbe = "[quartz].[QRTZ_LOCKS]";

    /// <summary>
    /// This overload always assumes SQL Server.
    /// </summary>
    public async Task EnsureSchemaAsync(string connectionString, IProgress<string>? progress = null, CancellationToken cancellationToken = default)
    {
        await EnsureSchemaAsync(DatabaseProvider.SqlServer, connectionString, progress, cancellationToken).ConfigureAwait(false);
    }

    public async Task EnsureSchemaAsync(DatabaseProvider provider, string connectionString, IProgress<string>? progress = null, CancellationToken cancellationToken = default)
    {
        // Any provider other than Sqlite is treated as SQL Server.
        var sqlite = provider == DatabaseProvider.Sqlite;

        using DbConnection connection = sqlite
            ? new SqliteConnection(connectionString)
            : new SqlConnection(connectionString);

        // The folder must exist before OpenAsync, or SQLite cannot create its file.
        if (sqlite)
        {
            EnsureFolderExists(connectionString);
        }

        await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

        // The whole Quartz script runs only when the probe table is absent, so a partly created
        // schema counts as present.
        if (await QuartzTablesExistAsync(connection, sqlite, cancellationToken).ConfigureAwait(false))
        {
            this.Log().Info("Quartz schema already present; leaving it alone.");
        }
        else
        {
            progress?.Report("Creating the scheduler tables...");
            this.Log().Info("Quartz schema missing; creating it.");
            await RunScriptAsync(connection, sqlite ? "quartz-schema-sqlite.sql" : "quartz-schema.sql", cancellationToken).ConfigureAwait(false);
        }

        // The write-back tables are only set up on SQL Server.
        if (!sqlite)
        {
            progress?.Report("Checking the write-back tables...");
            // This script runs on every call against SQL Server, not only on first setup, so it
            // has to be safe to run again.
            await RunScriptAsync(connection, "outbound-queue.sql", cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// A SQLite database is a file, and the folder it sits in may not exist
    /// yet. SQL Server names its own folders, so this only runs for SQLite.
    /// </summary>
    private static void EnsureFolderExists(string connectionString)
    {
        // For a connection string with only a file name, GetDirectoryName gives an empty string,
        // and nothing is created.
        var file = new SqliteConnectionStringBuilder(connectionString).DataSource;
        var folder = Path.GetDirectoryName(file);
        if (!string.IsNullOrWhiteSpace(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }

    private static async Task<bool> QuartzTablesExistAsync(DbConnection connection, bool sqlite, CancellationToken ct)
    {
        using var command = connection.CreateCommand();

        // SQLite lists tables in sqlite_master rather than through OBJECT_ID.
        command.CommandText = sqlite
            ? "SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'QRTZ_LOCKS'"
            : "SELECT OBJECT_ID(N'[quartz].[QRTZ_LOCKS]', N'U')";

        var found = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
        // OBJECT_ID returns NULL, which arrives as DBNull, when the table is missing; SQLite
        // returns no row, which arrives as null. Both checks are needed.
        return found != null && found != DBNull.Value;
    }

    /// <summary>
    /// Splits the script on its GO separators and runs each batch in order.
    /// GO is not T-SQL; it tells the client to send the text so far as its own
    /// statement, and a script never executes if it is passed through verbatim.
    /// </summary>
    private async Task RunScriptAsync(DbConnection connection, string resource, CancellationToken ct)
    {
        var script = ReadResource(resource);

        // The pattern matches only a line holding GO alone, in any letter case; GO inside other
        // text is left as it is.
        foreach (var batch in BatchSeparator.Split(script))
        {
            // Cancellation is checked between batches, so a batch that has already run stays
            // applied.
            ct.ThrowIfCancellationRequested();
            // Splitting leaves empty pieces, for example after a trailing GO, and those are
            // skipped.
            if (string.IsNullOrWhiteSpace(batch)) continue;

            using var command = connection.CreateCommand();
            command.CommandText = batch;

            // Index builds on a table that already holds rows can be slow, and
            // the driver's default of thirty seconds is too short for them.
            command.CommandTimeout = 120;

            try
            {
                // Other errors pass through unchanged, and the batches already run are not rolled
                // back.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            }
            catch (SqlException ex) when (ex.Number is 229 or 262 or 2760)
            {
                // 229 = permission denied on object, 262 = permission denied on
                // database, 2760 = the schema does not exist or cannot be used.
                // Any of them means the connected login cannot do what the setup
                // needs, so say that instead of surfacing a raw driver message.
                throw new InvalidOperationException(
                    $"Connected to the database, but this login is not allowed to create the tables " +
                    $"QBSync needs. Give it db_owner on this database (or ask your DBA to run the " +
                    $"setup script), then try again.",
                    ex);
            }
        }

        this.Log().Info($"Applied {resource}.");
    }

    /// <summary>
    /// Reads one of the embedded setup scripts. Fails loudly when the name does
    /// not resolve, because that means the csproj and the code have drifted.
    /// </summary>
    private static string ReadResource(string fileName)
    {
        var assembly = Assembly.GetExecutingAssembly();
        // The resource name is the default namespace plus the folder path, so moving a script file
        // changes its name.
        var name = $"QBSync.DAL.Sql.{fileName}";

        using var stream = assembly.GetManifestResourceStream(name)
                           ?? throw new InvalidOperationException(
                               $"The embedded script '{name}' is missing from this build. " +
                               $"Check the EmbeddedResource entry in QBSync.csproj.");
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Multiline lets the ^ and $ anchors match at each line, not only at the ends of the whole
    /// script.
    /// </summary>
    private static readonly Regex BatchSeparator = new(@"^\s*GO\s*$",
        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
}
