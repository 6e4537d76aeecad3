using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace QBSync.Data.dsQBSyncTableAdapters
{
    /// <summary>
    /// Base of the table adapters: opens the SQLite database named by the QBSyncConnectionString
    /// setting (a relative file is taken from the program's folder), creating it from the shipped
    /// schema when the file does not exist yet.
    /// </summary>
    public abstract class TableAdapterBase
    {
        /// <summary>
        /// Full path of the database file, read from the setting at each call
        /// </summary>
        internal static string DatabaseFile
        {
            get
            {
                SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(QBSync.Properties.Settings.Default.QBSyncConnectionString);
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, builder.DataSource);
            }
        }

        /// <summary>
        /// Opens a connection, applying the schema to a new database file
        /// </summary>
        protected static SqliteConnection Open()
        {
            string file = DatabaseFile;
            bool isNew = !File.Exists(file);
            SqliteConnection connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            if (isNew)
            {
                using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("QBSync.Data.QBSync.sql")))
                {
                    Command(connection, reader.ReadToEnd()).ExecuteNonQuery();
                }
            }
            return connection;
        }

        /// <summary>
        /// A command whose values are bound to the parameters @p0, @p1, ...
        /// </summary>
        protected static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection);
            for (int i = 0; i < values.Length; i++) command.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
            return command;
        }

        protected static int Fill(DataTable table, string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(Command(connection, sql, values)))
            {
                return adapter.Fill(table);
            }
        }

        protected static int Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            {
                return Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts the added rows and updates the modified rows (by their key column) of a table,
        /// then accepts their changes
        /// </summary>
        protected static int Save(string table, string key, IEnumerable<DataRow> rows)
        {
            int count = 0;
            using (SqliteConnection connection = Open())
            {
                foreach (DataRow row in rows.Where(r => r.RowState == DataRowState.Added || r.RowState == DataRowState.Modified).ToList())
                {
                    List<string> columns = row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                    List<object> values = row.ItemArray.ToList();
                    string sql;
                    if (row.RowState == DataRowState.Added)
                    {
                        sql = "INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
                    }
                    else
                    {
                        sql = "UPDATE " + table + " SET " + string.Join(", ", columns.Select((c, i) => c + " = @p" + i)) + " WHERE " + key + " = @p" + columns.Count;
                        values.Add(row[key, DataRowVersion.Original]);
                    }
                    count += Command(connection, sql, values.ToArray()).ExecuteNonQuery();
                    row.AcceptChanges();
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Settings table adapter
    /// </summary>
    public class SettingsTableAdapter : TableAdapterBase
    {
        public int Fill(dsQBSync.SettingsDataTable dataTable)
        {
            return Fill(dataTable, "SELECT * FROM Settings ORDER BY Id");
        }

        public int Update(dsQBSync.SettingsRow row)
        {
            return Save("Settings", "Id", new DataRow[] { row });
        }
    }

    /// <summary>
    /// QBConfig (sync watermarks) table adapter
    /// </summary>
    public class QBConfigTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// Fills the row of one key, if stored
        /// </summary>
        public int Fill(dsQBSync.QBConfigDataTable dataTable, string Config_key)
        {
            return Fill(dataTable, "SELECT * FROM QBConfig WHERE Config_key = @p0", Config_key);
        }

        public int Update(dsQBSync.QBConfigRow row)
        {
            return Save("QBConfig", "Config_key", new DataRow[] { row });
        }
    }

    /// <summary>
    /// tmpDeposit (deposit staging) table adapter
    /// </summary>
    public class tmpDepositTableAdapter : TableAdapterBase
    {
        public int DeleteAll()
        {
            return Execute("DELETE FROM tmpDeposit");
        }

        /// <summary>
        /// Stores the added rows
        /// </summary>
        public int Update(dsQBSync.tmpDepositDataTable dataTable)
        {
            return Save("tmpDeposit", null, dataTable);
        }

        /// <summary>
        /// One row per deposit group: transaction date, account name, only_record and payment
        /// method (a null only_record read as "", a null payment method as 0), by date
        /// </summary>
        public int FillTransactionDates(dsQBSync.tmpDepositDataTable dataTable)
        {
            return Fill(dataTable, "SELECT transaction_date, account_name, IFNULL(only_record, '') AS only_record, IFNULL(payment_method, 0) AS payment_method " +
                "FROM tmpDeposit GROUP BY 1, 2, 3, 4 ORDER BY 1, 2, 3, 4");
        }

        /// <summary>
        /// The lines of one deposit group, as FillTransactionDates gives it
        /// </summary>
        public int FillByTransactionDate(dsQBSync.tmpDepositDataTable dataTable, string transaction_date, string account_name, string only_record, int payment_method)
        {
            return Fill(dataTable, "SELECT * FROM tmpDeposit WHERE transaction_date = @p0 AND account_name = @p1 " +
                "AND IFNULL(only_record, '') = @p2 AND IFNULL(payment_method, 0) = @p3 ORDER BY rowid", transaction_date, account_name, only_record, payment_method);
        }
    }

    /// <summary>
    /// TransactionLog table adapter
    /// </summary>
    public class TransactionLogTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// Fills the log, newest first
        /// </summary>
        public int Fill(dsQBSync.TransactionLogDataTable dataTable)
        {
            return Fill(dataTable, "SELECT * FROM TransactionLog ORDER BY Id DESC");
        }

        public int Insert(DateTime LogDate, string TxnType, string BradavoId, bool IsEdit, string SyncDetail, int StatusCode, string StatusDesc, string QBId, string QBRefNumber)
        {
            return Execute("INSERT INTO TransactionLog (LogDate, TxnType, BradavoId, IsEdit, SyncDetail, StatusCode, StatusDesc, QBId, QBRefNumber) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", LogDate, TxnType, BradavoId, IsEdit, SyncDetail, StatusCode, StatusDesc, QBId, QBRefNumber);
        }
    }
}
