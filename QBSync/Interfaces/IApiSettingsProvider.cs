/*
 * Declares asynchronous loading, saving and validity checking of API settings.
 */
using QBSync.Modules.Api;

namespace QBSync.Interfaces;

public interface IApiSettingsProvider
{
    Task<ApiSettings> Load();
    Task Save(ApiSettings settings);
    Task<bool> IsValid();
}
