/*
 * Stores one set of database connection settings as an XML file under the app data folder, and
 * turns them into a connection string or a test connection. Load reads the first settings element
 * it finds and falls back to a new settings object. Save replaces the whole file. IsValid and
 * GetConnectionString reload the file on each call, so they see the most recent Save.
 */
using System.Xml.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;
using QBSync.Interfaces;

namespace QBSync.Modules.Connection;

public class ConnectionProvider : IConnectionProvider
{
    public async Task<ConnectionSettings> Load()
    {
        ConnectionSettings? settings = null;

        if (FileName.Exists)
        {
            // FileShare.ReadWrite lets this read succeed even while another handle has the file
            // open for writing.
            await using var stream = File.Open(FileName.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            var root = await XDocument.LoadAsync(stream, LoadOptions.None, CancellationToken.None).ConfigureAwait(false);
            // Descendants matches the element at any depth, and only the first match is used. A
            // missing child element reads as null.
            settings = root.Descendants(nameof(ConnectionSettings)).Select(e => new ConnectionSettings
            {
                Provider = ReadProvider(e),
                FilePath = (string?)e.Element(nameof(ConnectionSettings.FilePath)),
                Server = (string?)e.Element(nameof(ConnectionSettings.Server)),
                Database = (string?)e.Element(nameof(ConnectionSettings.Database)),
                UserId = (string?)e.Element(nameof(ConnectionSettings.UserId)),
                Password = (string?)e.Element(nameof(ConnectionSettings.Password)),
            }).FirstOrDefault();
        }

        return settings ?? new ConnectionSettings();
    }

    public async Task Save(ConnectionSettings settings)
    {
        if (!FileName.Directory!.Exists)
        {
            FileName.Directory.Create();
        }

        var element = new XElement(nameof(ConnectionSettings),
            new XElement(nameof(ConnectionSettings.Provider), settings.Provider.ToString()),
            new XElement(nameof(ConnectionSettings.FilePath), settings.FilePath),
            new XElement(nameof(ConnectionSettings.Server), settings.Server),
            new XElement(nameof(ConnectionSettings.Database), settings.Database),
            new XElement(nameof(ConnectionSettings.UserId), settings.UserId),
            new XElement(nameof(ConnectionSettings.Password), settings.Password));

        var document = new XDocument(element);
        // File.Create truncates an existing file, so earlier settings are replaced rather than
        // merged.
        await using var stream = File.Create(FileName.FullName);
        await document.SaveAsync(stream, SaveOptions.None, CancellationToken.None).ConfigureAwait(false);
    }

    private static DatabaseProvider ReadProvider(XElement element)
    {
        var raw = (string?)element.Element(nameof(ConnectionSettings.Provider));
        if (!string.IsNullOrWhiteSpace(raw) && System.Enum.TryParse<DatabaseProvider>(raw, true, out var provider))
        {
            return provider;
        }

        // When Provider is missing or is not a known name (matched case-insensitively), the Server
        // value decides. For example, Server "db01" gives SqlServer, while a blank Server gives
        // Sqlite.
        return string.IsNullOrWhiteSpace((string?)element.Element(nameof(ConnectionSettings.Server)))
            ? DatabaseProvider.Sqlite
            : DatabaseProvider.SqlServer;
    }

    public async Task<bool> IsValid()
    {
        try
        {
            var settings = await Load().ConfigureAwait(false);
            // Any provider other than Sqlite is opened as SQL Server, the same split that
            // ConnectionString uses.
            using var connection = settings.Provider != DatabaseProvider.Sqlite
                ? (System.Data.Common.DbConnection)new SqlConnection(settings.ConnectionString)
                : new SqliteConnection(settings.ConnectionString);
            await connection.OpenAsync().ConfigureAwait(false);
            return true;
        }
        catch
        {
            // Any failure, including unreadable XML or a refused connection, is reported as
            // invalid rather than thrown.
            return false;
        }
    }

    public async Task<string> GetConnectionString()
    {
        var settings = await Load().ConfigureAwait(false);
        return settings.ConnectionString;
    }

    /// <summary>
    /// A new FileInfo is built on each access, so Exists reflects the disk at that moment.
    /// </summary>
    private static FileInfo FileName => new FileInfo(Path.Combine(Const.AppDataFolder, "settings"));
}
