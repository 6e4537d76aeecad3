/*
 * Lists two database kinds; QBSyncRepository accepts only SqlServer and throws otherwise.
 */
namespace QBSync.Modules.Connection;

public enum DatabaseProvider { Sqlite, SqlServer }
