/*
 * Describes the local SQLite tables in memory as a typed DataSet: four tables whose columns are
 * declared in code, rows that expose those columns as typed properties, and two generic bases that
 * do the casting. TypedTable gives DataTable a row factory, so every row it creates, whether by
 * NewRow or by an adapter's Fill, is the matching row subclass. TypedRow's Get and Set convert
 * between DBNull and CLR values. The column names must match the database columns, because the
 * adapters' Save builds its INSERT and UPDATE statements from a table's Columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace QBSync.Data
{
    /// <summary>
    /// Typed DataSet of the local database: settings, sync watermarks, deposit staging and the
    /// transaction log. Filled and saved by the adapters in dsQBSyncTableAdapters.
    /// </summary>
    public class dsQBSync : DataSet
    {
        /// <summary>
        /// Creates the DataSet with its four tables
        /// </summary>
        public dsQBSync()
        {
            DataSetName = "dsQBSync";
            // Each property is assigned inside the Add call, so the property and Tables hold the
            // same instance; the Add order fixes each table's index in Tables (Settings 0,
            // QBConfig 1, tmpDeposit 2, TransactionLog 3).
            Tables.Add(Settings = new SettingsDataTable());
            Tables.Add(QBConfig = new QBConfigDataTable());
            Tables.Add(tmpDeposit = new tmpDepositDataTable());
            Tables.Add(TransactionLog = new TransactionLogDataTable());
        }

        /// <summary>
        /// Private setters: the four tables are created only by the constructor above.
        /// </summary>
        public SettingsDataTable Settings { get; private set; }

        public QBConfigDataTable QBConfig { get; private set; }

        public tmpDepositDataTable tmpDeposit { get; private set; }

        public TransactionLogDataTable TransactionLog { get; private set; }

        /// <summary>
        /// Adds columns of one type to a table
        /// </summary>
        internal static void AddColumns(DataTable table, Type type, params string[] names)
        {
            // Columns are appended in argument order, and that order is the order of ItemArray,
            // which Save binds to @p0, @p1 and so on. A name already in the table throws
            // DuplicateNameException.
            foreach (string name in names) table.Columns.Add(name, type);
        }

        /// <summary>
        /// Program settings; the database holds one row
        /// </summary>
        public class SettingsDataTable : TypedTable<SettingsRow>
        {
            /// <summary>
            /// The lambda becomes the row factory in TypedTable, so rows of this table are
            /// SettingsRow and the indexer's casts succeed.
            /// </summary>
            public SettingsDataTable() : base("Settings", b => new SettingsRow(b))
            {
                // Id is the key column: SettingsTableAdapter.Update finds the stored row by the
                // original value of Id.
                AddColumns(this, typeof(int), "Id", "SyncTimeInterval");
                AddColumns(this, typeof(bool), "QBSetupWizard", "SyncTimer");
                AddColumns(this, typeof(string), "QBCompanyName", "QuickBooksFile", "MasjidKey");
                AddColumns(this, typeof(DateTime), "SyncStartDate");
            }
        }

        public class SettingsRow : TypedRow
        {
            internal SettingsRow(DataRowBuilder builder) : base(builder) { }

            public string QBCompanyName { get { return Get<string>("QBCompanyName"); } set { Set("QBCompanyName", value); } }
            /// <summary>
            /// There is no IsQBSetupWizardNull or IsSyncTimeIntervalNull, so reading either of
            /// these value-type properties on a DBNull column throws StrongTypingException, and
            /// there is no check method to call first.
            /// </summary>
            public bool QBSetupWizard { get { return Get<bool>("QBSetupWizard"); } set { Set("QBSetupWizard", value); } }
            public int SyncTimeInterval { get { return Get<int>("SyncTimeInterval"); } set { Set("SyncTimeInterval", value); } }
            public bool SyncTimer { get { return Get<bool>("SyncTimer"); } set { Set("SyncTimer", value); } }
            public string QuickBooksFile { get { return Get<string>("QuickBooksFile"); } set { Set("QuickBooksFile", value); } }
            public string MasjidKey { get { return Get<string>("MasjidKey"); } set { Set("MasjidKey", value); } }
            public DateTime SyncStartDate { get { return Get<DateTime>("SyncStartDate"); } set { Set("SyncStartDate", value); } }

            /// <summary>
            /// These checks exist only for the columns listed here; call them before reading
            /// SyncTimer or SyncStartDate, which would otherwise throw on DBNull.
            /// </summary>
            public bool IsQBCompanyNameNull() { return IsNull("QBCompanyName"); }
            public bool IsSyncTimerNull() { return IsNull("SyncTimer"); }
            public bool IsQuickBooksFileNull() { return IsNull("QuickBooksFile"); }
            public bool IsMasjidKeyNull() { return IsNull("MasjidKey"); }
            public bool IsSyncStartDateNull() { return IsNull("SyncStartDate"); }
        }

        /// <summary>
        /// Sync watermarks: the time each section was last synced, by key
        /// </summary>
        public class QBConfigDataTable : TypedTable<QBConfigRow>
        {
            public QBConfigDataTable() : base("QBConfig", b => new QBConfigRow(b))
            {
                // Config_key is the column QBConfigTableAdapter.Update matches in its WHERE
                // clause, so each key stands for one stored row.
                AddColumns(this, typeof(string), "Config_key");
                AddColumns(this, typeof(DateTime), "Config_value");
            }

            /// <summary>
            /// NewRow creates the row through NewRowFromBuilder, so the cast holds; the row stays
            /// detached until AddQBConfigRow adds it.
            /// </summary>
            public QBConfigRow NewQBConfigRow() { return (QBConfigRow)NewRow(); }

            /// <summary>
            /// After Rows.Add the row is in the Added state, which is the state Save turns into an
            /// INSERT.
            /// </summary>
            public void AddQBConfigRow(QBConfigRow row) { Rows.Add(row); }
        }

        public class QBConfigRow : TypedRow
        {
            internal QBConfigRow(DataRowBuilder builder) : base(builder) { }

            public string Config_key { get { return Get<string>("Config_key"); } set { Set("Config_key", value); } }
            public DateTime Config_value { get { return Get<DateTime>("Config_value"); } set { Set("Config_value", value); } }

            public bool IsConfig_valueNull() { return IsNull("Config_value"); }
        }

        /// <summary>
        /// Deposit lines staged during a sync run, one row per line of a service deposit
        /// </summary>
        public class tmpDepositDataTable : TypedTable<tmpDepositRow>
        {
            public tmpDepositDataTable() : base("tmpDeposit", b => new tmpDepositRow(b))
            {
                // These int columns have no null check except payment_method; reading a DBNull one
                // through its property throws StrongTypingException.
                AddColumns(this, typeof(int), "Id", "transaction_type_id", "transaction_master_id", "payment_method", "contact_id", "customer_id");
                AddColumns(this, typeof(double), "cr", "dr");
                // transaction_date is stored as text, so the grouping and matching in
                // tmpDepositTableAdapter compare strings, not dates.
                AddColumns(this, typeof(string), "transaction_type", "transaction_date", "reference_number", "other_reference_of_detail",
                    "memo_of_detail", "account_name", "account_mapping", "account_subtype", "account_type", "account_head", "display_as",
                    "first_name", "last_name", "address1", "address2", "city", "zipcode", "state", "phone", "email", "qb_txn_id",
                    "qb_customer_id", "fin_status", "only_record", "class_name");
            }

            public tmpDepositRow NewtmpDepositRow() { return (tmpDepositRow)NewRow(); }

            public void AddtmpDepositRow(tmpDepositRow row) { Rows.Add(row); }
        }

        public class tmpDepositRow : TypedRow
        {
            internal tmpDepositRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Get&lt;int&gt; unboxes the stored object, which must be an Int32: for example, a
            /// value of 5 reads as 5, while a value filled as Int64 would throw
            /// InvalidCastException.
            /// </summary>
            public int Id { get { return Get<int>("Id"); } set { Set("Id", value); } }
            public int transaction_type_id { get { return Get<int>("transaction_type_id"); } set { Set("transaction_type_id", value); } }
            public string transaction_type { get { return Get<string>("transaction_type"); } set { Set("transaction_type", value); } }
            public int transaction_master_id { get { return Get<int>("transaction_master_id"); } set { Set("transaction_master_id", value); } }
            public string transaction_date { get { return Get<string>("transaction_date"); } set { Set("transaction_date", value); } }
            public string reference_number { get { return Get<string>("reference_number"); } set { Set("reference_number", value); } }
            /// <summary>
            /// cr and dr are double columns, so amounts go through binary floating point.
            /// </summary>
            public double cr { get { return Get<double>("cr"); } set { Set("cr", value); } }
            public double dr { get { return Get<double>("dr"); } set { Set("dr", value); } }
            public string other_reference_of_detail { get { return Get<string>("other_reference_of_detail"); } set { Set("other_reference_of_detail", value); } }
            public string memo_of_detail { get { return Get<string>("memo_of_detail"); } set { Set("memo_of_detail", value); } }
            public int payment_method { get { return Get<int>("payment_method"); } set { Set("payment_method", value); } }
            public string account_name { get { return Get<string>("account_name"); } set { Set("account_name", value); } }
            public string account_mapping { get { return Get<string>("account_mapping"); } set { Set("account_mapping", value); } }
            public string account_subtype { get { return Get<string>("account_subtype"); } set { Set("account_subtype", value); } }
            public string account_type { get { return Get<string>("account_type"); } set { Set("account_type", value); } }
            public string account_head { get { return Get<string>("account_head"); } set { Set("account_head", value); } }
            public string display_as { get { return Get<string>("display_as"); } set { Set("display_as", value); } }
            public string first_name { get { return Get<string>("first_name"); } set { Set("first_name", value); } }
            public string last_name { get { return Get<string>("last_name"); } set { Set("last_name", value); } }
            public string address1 { get { return Get<string>("address1"); } set { Set("address1", value); } }
            public string address2 { get { return Get<string>("address2"); } set { Set("address2", value); } }
            public string city { get { return Get<string>("city"); } set { Set("city", value); } }
            public string zipcode { get { return Get<string>("zipcode"); } set { Set("zipcode", value); } }
            public string state { get { return Get<string>("state"); } set { Set("state", value); } }
            public string phone { get { return Get<string>("phone"); } set { Set("phone", value); } }
            public string email { get { return Get<string>("email"); } set { Set("email", value); } }
            public string qb_txn_id { get { return Get<string>("qb_txn_id"); } set { Set("qb_txn_id", value); } }
            public string qb_customer_id { get { return Get<string>("qb_customer_id"); } set { Set("qb_customer_id", value); } }
            public string fin_status { get { return Get<string>("fin_status"); } set { Set("fin_status", value); } }
            public string only_record { get { return Get<string>("only_record"); } set { Set("only_record", value); } }
            public string class_name { get { return Get<string>("class_name"); } set { Set("class_name", value); } }
            public int contact_id { get { return Get<int>("contact_id"); } set { Set("contact_id", value); } }
            public int customer_id { get { return Get<int>("customer_id"); } set { Set("customer_id", value); } }

            /// <summary>
            /// As with the other rows, only these columns have an IsNull check.
            /// </summary>
            public bool Istransaction_dateNull() { return IsNull("transaction_date"); }
            public bool Isaccount_nameNull() { return IsNull("account_name"); }
            public bool Isonly_recordNull() { return IsNull("only_record"); }
            /// <summary>
            /// Rows from FillTransactionDates never hold DBNull here, because that query replaces a
            /// null payment_method with 0.
            /// </summary>
            public bool Ispayment_methodNull() { return IsNull("payment_method"); }
            public bool Isqb_customer_idNull() { return IsNull("qb_customer_id"); }
        }

        /// <summary>
        /// Transaction log: the result of every synced record
        /// </summary>
        public class TransactionLogDataTable : DataTable
        {
            /// <summary>
            /// Unlike the other three, this is a plain DataTable with no typed rows, so its rows
            /// are read by column name.
            /// </summary>
            public TransactionLogDataTable() : base("TransactionLog")
            {
                // In the order the log screen shows them
                AddColumns(this, typeof(int), "Id");
                // The column list must match the columns of the database TransactionLog table,
                // since Fill maps SELECT * results onto columns by name.
                AddColumns(this, typeof(DateTime), "LogDate");
                AddColumns(this, typeof(string), "TxnType", "BradavoId");
                AddColumns(this, typeof(bool), "IsEdit");
                AddColumns(this, typeof(string), "SyncDetail");
                AddColumns(this, typeof(int), "StatusCode");
                AddColumns(this, typeof(string), "StatusDesc", "QBId", "QBRefNumber");
            }
        }
    }

    /// <summary>
    /// Base of the typed tables: rows of type TRow, indexed and enumerated as TRow
    /// </summary>
    public abstract class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        /// <summary>
        /// The factory that builds each row; the subclass passes it in because the row constructors
        /// take a DataRowBuilder, which only DataTable can supply.
        /// </summary>
        private readonly Func<DataRowBuilder, TRow> newRow;

        protected TypedTable(string name, Func<DataRowBuilder, TRow> newRow) : base(name)
        {
            this.newRow = newRow;
        }

        /// <summary>
        /// Out-of-range indexes throw from Rows[index], as for any DataRowCollection.
        /// </summary>
        public TRow this[int index] { get { return (TRow)Rows[index]; } }

        /// <summary>
        /// Tells DataTable which row type this table produces.
        /// </summary>
        protected override Type GetRowType() { return typeof(TRow); }

        /// <summary>
        /// DataTable calls this for every new row, from NewRow and from DataAdapter.Fill, so every
        /// row is a TRow.
        /// </summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return newRow(builder); }

        /// <summary>
        /// Cast&lt;TRow&gt; lets the table be used in foreach and LINQ as TRow without explicit
        /// casts.
        /// </summary>
        public IEnumerator<TRow> GetEnumerator() { return Rows.Cast<TRow>().GetEnumerator(); }

        /// <summary>
        /// The non-generic enumerator hands back the typed one.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Base of the typed rows. Like designer rows, a value-type column that is DBNull throws
    /// StrongTypingException (check Is...Null first); a string column that is DBNull reads as null.
    /// </summary>
    public abstract class TypedRow : DataRow
    {
        /// <summary>
        /// Rows can only be built through the DataTable factory with a DataRowBuilder.
        /// </summary>
        protected TypedRow(DataRowBuilder builder) : base(builder) { }

        protected T Get<T>(string column)
        {
            // The column is looked up by name, so a wrong name throws ArgumentException here
            // rather than reading DBNull.
            object value = this[column];
            if (value != DBNull.Value) return (T)value;
            // default(T) is null only for reference and Nullable types. For example, Get<string>
            // on DBNull returns null, while Get<int> or Get<DateTime> falls through to the throw.
            if (default(T) == null) return default(T);
            // The exception type and message follow those of designer-generated typed rows, so
            // callers can catch StrongTypingException.
            throw new StrongTypingException("The value for column '" + column + "' in table '" + Table.TableName + "' is DBNull.", null);
        }

        protected void Set(string column, object value)
        {
            // A null value is stored as DBNull, so assigning null to a string property makes its
            // IsNull check return true afterwards.
            this[column] = value ?? DBNull.Value;
        }
    }
}
