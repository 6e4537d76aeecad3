using Splat;

namespace QBSync;

/// <summary>
/// One-time migration from the legacy per-user data folder
/// to the data folder used by current builds.
/// </summary>
public static class SettingsMigration
{
    private static readonly string[] Files =
    [
        "api-settings",
        "settings",
    ];

    /// <summary>
    /// Copy settings files left behind in the old per-user folder to the
    /// current folder.  Files that already exist in the new
    /// location are never overwritten, and the old files are left intact.
    /// </summary>
    public static void Run()
    {
        try
        {
            string legacyDir = Const.LegacyAppDataFolder;
            string dir = Const.AppDataFolder;
            // Same folder under a case-insensitive match means copying would target the source
            // files themselves.
            if (string.Equals(legacyDir, dir, StringComparison.OrdinalIgnoreCase))
                return;                     // nothing to migrate

            if (!Directory.Exists(legacyDir))
                return;

            foreach (string filename in Files)
            {
                string src = Path.Combine(legacyDir, filename);
                string dest = Path.Combine(dir, filename);
                // The destination check keeps settings already saved in the new folder.
                if (File.Exists(src) && !File.Exists(dest))
                {
                    // Created only when a file is actually copied, so no empty folder appears
                    // otherwise.
                    Directory.CreateDirectory(dir);
                    File.Copy(src, dest);
                    LogHost.Default.Info(
                        $"Migrated '{filename}' from {legacyDir} to {dir}.");
                }
            }
        }
        catch (Exception e)
        {
            // Migration failure is logged and swallowed so startup continues with default
            // settings.
            LogHost.Default.Warn(e,
                "Could not migrate settings from the old per-user folder.");
        }
    }
}
