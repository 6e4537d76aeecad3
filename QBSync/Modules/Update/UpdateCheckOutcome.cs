/*
 * Lists three outcomes of an update check: up to date, available, failed.
 */
namespace QBSync.Modules.Update;

public enum UpdateCheckOutcome
{
    UpToDate,
    Available,
    Failed
}
