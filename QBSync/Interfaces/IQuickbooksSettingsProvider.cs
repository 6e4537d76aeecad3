/*
 * Declares asynchronous loading and saving of one settings object, with no validity check.
 */
using QBSync.Modules.Quickbooks;

namespace QBSync.Interfaces;

public interface IQuickbooksSettingsProvider
{
    Task<QuickbooksSettings> Load();
    Task Save(QuickbooksSettings settings);
}
