using System.Diagnostics;
using System.Net.Http.Json;
using System.Reflection;
using System.Security.Cryptography;
using QBSync.Interfaces;
using Splat;

namespace QBSync.Modules.Update;

/// <summary>
/// Checks the update feed, and downloads, verifies and runs the installer.
/// </summary>
public class UpdateService : IUpdateService, IEnableLogger
{
    const string FeedUrl = "https://update.qbsync-vendor.example/qbsync/";

    /// <summary>
    /// Given to the relaunched app as its argument, so it knows an update started it.
    /// </summary>
    public const string UpdatedArgument = "--updated";

    // Its own client with a ten-minute timeout, so the installer download is not cut short.
    readonly HttpClient _http;

    static string PendingUpdatePath => Path.Combine(Const.AppDataFolder, "update-pending.txt");
    static string RelaunchLogPath => Path.Combine(Const.LogFolder, "update-relaunch.log");

    public UpdateService(HttpClient? http = null)
    {
        _http = http ?? new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
    }

    /// <summary>The version of this build.</summary>
    public static Version CurrentVersion =>
        Assembly.GetExecutingAssembly().GetName().Version ?? new Version(0, 0, 0, 0);

    public async Task<UpdateCheck> CheckAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var feed = await _http.GetFromJsonAsync<UpdateInfo>($"{FeedUrl}latest.json", cancellationToken)
                .ConfigureAwait(false);
            return Evaluate(feed);
        }
        catch (Exception ex)
        {
            // A failed check is only logged and reported back as failed.
            this.Log().Info(ex, "Update check failed.");
            return UpdateCheck.Failed(ex.Message);
        }
    }

    /// <summary>
    /// Only a difference in the first three parts of the version counts; the fourth is ignored.
    /// </summary>
    UpdateCheck Evaluate(UpdateInfo? feed)
    {
        if (feed?.Version is null)
            return UpdateCheck.Failed("The update service did not say which version is current.");
        if (!Version.TryParse(feed.Version, out var latest))
            return UpdateCheck.Failed($"The update service reported an unusable version, '{feed.Version}'.");

        var current = CurrentVersion;
        var isNewer = new Version(latest.Major, latest.Minor, Math.Max(latest.Build, 0))
                      > new Version(current.Major, current.Minor, current.Build);
        if (!isNewer)
        {
            this.Log().Info($"Up to date (running {current}, published {feed.Version}).");
            return UpdateCheck.UpToDate();
        }
        this.Log().Info($"Update available: {feed.Version} (running {current}).");
        return UpdateCheck.Available(feed);
    }

    public async Task InstallAsync(UpdateInfo update, IProgress<string>? progress = null,
        CancellationToken cancellationToken = default)
    {
        var file = string.IsNullOrWhiteSpace(update.File) ? "QBSync-Setup.exe" : update.File;
        var target = Path.Combine(Path.GetTempPath(), file);

        progress?.Report($"Downloading version {update.Version}...");
        var bytes = await _http.GetByteArrayAsync($"{FeedUrl}{file}", cancellationToken).ConfigureAwait(false);

        progress?.Report("Checking the download...");
        var hash = Convert.ToHexString(SHA256.HashData(bytes));
        // Compare against the checksum published in the same feed. It is not a defence against the
        // host being compromised (the feed could be edited to match a changed file), but it does
        // catch a corrupted download before an installer that then fails in front of a customer.
        if (!string.IsNullOrWhiteSpace(update.Sha256)
            && !string.Equals(hash, update.Sha256, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException(
                "The downloaded installer does not match its published checksum, so it has not been run. " +
                "Try again, and if it happens twice, tell us before installing anything.");
        }

        await File.WriteAllBytesAsync(target, bytes, cancellationToken).ConfigureAwait(false);

        progress?.Report("Starting the installer...");
        StartRelauncher(target);
        Process.Start(new ProcessStartInfo
        {
            FileName = target,
            // Inno Setup's silent install; /CLOSEAPPLICATIONS lets it close this running app.
            Arguments = "/SILENT /CLOSEAPPLICATIONS",
            UseShellExecute = true,
        });
        WritePendingUpdate(update.Version);
        this.Log().Info($"Launched the installer for {update.Version}.");
    }

    /// <summary>
    /// The version the previous run of the app was updated to, read once and then cleared.
    /// </summary>
    public string? TakePendingUpdate()
    {
        try
        {
            if (!File.Exists(PendingUpdatePath)) return null;
            var version = File.ReadAllText(PendingUpdatePath).Trim();
            File.Delete(PendingUpdatePath);
            return string.IsNullOrWhiteSpace(version) ? null : version;
        }
        catch (Exception ex)
        {
            this.Log().Warn(ex, "Could not read the pending-update note.");
            return null;
        }
    }

    void WritePendingUpdate(string version)
    {
        if (string.IsNullOrWhiteSpace(version)) return;
        try
        {
            Directory.CreateDirectory(Const.AppDataFolder);
            File.WriteAllText(PendingUpdatePath, version);
        }
        catch (Exception ex)
        {
            this.Log().Warn(ex, "Could not record the pending update.");
        }
    }

    /// <summary>
    /// Starts a hidden PowerShell script that waits for the installer to finish and reopens this
    /// app with the updated argument, unless the installer has already reopened it.
    /// </summary>
    void StartRelauncher(string installerPath)
    {
        var appPath = Environment.ProcessPath;
        if (string.IsNullOrWhiteSpace(appPath))
        {
            this.Log().Warn("Cannot resolve this executable, so the update will not relaunch it.");
            return;
        }

        var setupName = Path.GetFileNameWithoutExtension(installerPath);
        var appName = Path.GetFileNameWithoutExtension(appPath);
        try
        {
            Directory.CreateDirectory(Const.LogFolder);
        }
        catch (Exception ex)
        {
            this.Log().Warn(ex, "Could not create the log folder for the relauncher.");
        }

        // Single-quoted PowerShell literals only, so the whole script can be passed as one
        // double-quoted command-line argument.
        var script = string.Join("; ",
        [
            $"$log = '{Quote(RelaunchLogPath)}'",
            $"$app = '{Quote(appPath)}'",
            $"$setup = '{Quote(setupName)}'",
            $"$self = '{Quote(appName)}'",
            "function Note($m) { try { Add-Content -Path $log -Value ((Get-Date).ToString('s') + '  ' + $m) } catch { } }",
            "Note ('waiting for ' + $setup)",
            // Up to two minutes for Setup to appear, allowing for the UAC prompt.
            "$deadline = (Get-Date).AddMinutes(2)",
            "while (-not (Get-Process -Name $setup -ErrorAction SilentlyContinue) -and (Get-Date) -lt $deadline) { Start-Sleep -Milliseconds 500 }",
            "if (Get-Process -Name $setup -ErrorAction SilentlyContinue) { Note 'setup is running' } else { Note 'setup never appeared - the UAC prompt was probably declined' }",
            "while (Get-Process -Name $setup -ErrorAction SilentlyContinue) { Start-Sleep -Milliseconds 500 }",
            // Give the installer's own relaunch a chance to bring this back first, so there do not
            // end up being two copies of the app.
            "Start-Sleep -Seconds 3",
            "if (Get-Process -Name $self -ErrorAction SilentlyContinue) { Note 'already running - the installer reopened it, nothing to do'; exit }",
            "try { Start-Process -FilePath $app -ArgumentList '--updated'; Note ('started ' + $app) } catch { Note ('could not start ' + $app + ' - ' + $_.Exception.Message) }",
        ]);

        try
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = "powershell.exe",
                // Hidden: this waits for the length of an install and should show no console.
                Arguments = "-NoProfile -NonInteractive -WindowStyle Hidden -Command \"" + script + "\"",
                UseShellExecute = false,
                CreateNoWindow = true,
            });
            this.Log().Info("Relauncher started; it will reopen the app if the installer does not.");
        }
        catch (Exception ex)
        {
            this.Log().Warn(ex, "Could not start the relauncher; the app will not reopen itself.");
        }
    }

    static string Quote(string value) => value.Replace("'", "''");
}
