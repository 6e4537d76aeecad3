-- Schema of the local SQLite database. Applied by the table adapters when the database file is new.

CREATE TABLE Settings (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    QBCompanyName TEXT NULL,
    QBSetupWizard BOOLEAN NOT NULL DEFAULT 0,
    SyncTimeInterval INTEGER NOT NULL DEFAULT 15,
    SyncTimer BOOLEAN NULL,
    QuickBooksFile TEXT NULL,
    MasjidKey TEXT NULL,
    SyncStartDate DATETIME NULL
);

-- The one settings row the program starts with: setup not done, sync every 15 minutes, timer off.
INSERT INTO Settings (QBSetupWizard, SyncTimeInterval, SyncTimer) VALUES (0, 15, 0);

-- Sync watermarks (last sync time per section).
CREATE TABLE QBConfig (
    Config_key TEXT PRIMARY KEY,
    Config_value DATETIME NULL
);

-- Deposit lines of one sync run, staged before they are grouped into deposits.
CREATE TABLE tmpDeposit (
    Id INTEGER NULL,
    transaction_type_id INTEGER NULL,
    transaction_type TEXT NULL,
    transaction_master_id INTEGER NULL,
    transaction_date TEXT NULL,
    reference_number TEXT NULL,
    cr REAL NULL,
    dr REAL NULL,
    other_reference_of_detail TEXT NULL,
    memo_of_detail TEXT NULL,
    payment_method INTEGER NULL,
    account_name TEXT NULL,
    account_mapping TEXT NULL,
    account_subtype TEXT NULL,
    account_type TEXT NULL,
    account_head TEXT NULL,
    display_as TEXT NULL,
    first_name TEXT NULL,
    last_name TEXT NULL,
    address1 TEXT NULL,
    address2 TEXT NULL,
    city TEXT NULL,
    zipcode TEXT NULL,
    state TEXT NULL,
    phone TEXT NULL,
    email TEXT NULL,
    qb_txn_id TEXT NULL,
    qb_customer_id TEXT NULL,
    fin_status TEXT NULL,
    only_record TEXT NULL,
    class_name TEXT NULL,
    contact_id INTEGER NULL,
    customer_id INTEGER NULL
);

-- Result of every synced record, shown by the transaction log screen.
CREATE TABLE TransactionLog (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    LogDate DATETIME NOT NULL,
    TxnType TEXT NULL,
    BradavoId TEXT NULL,
    IsEdit BOOLEAN NULL,
    SyncDetail TEXT NULL,
    StatusCode INTEGER NULL,
    StatusDesc TEXT NULL,
    QBId TEXT NULL,
    QBRefNumber TEXT NULL
);
