/*
 * Carries the result of an update check: UpdateInfo describes one published build, and UpdateCheck
 * pairs an outcome with either that build or an error text, always created through one of its
 * three factory methods.
 */
using System.Text.Json.Serialization;

namespace QBSync.Modules.Update
{
    public class UpdateInfo
    {
        public string Version { get; set; }
        public string File { get; set; }
        public string Sha256 { get; set; }
        public DateTime? PublishedUtc { get; set; }
    }

    /// <summary>Result of an update check. Distinguishes a failed check (Failed) from
    /// a confirmed current version (UpToDate).</summary>
    public class UpdateCheck
    {
        public UpdateCheckOutcome Outcome { get; init; }
        public UpdateInfo Update { get; init; }
        public string Error { get; init; }
        /// <summary>
        /// True only when the outcome is Available and an UpdateInfo is attached, so
        /// Available(null) still reports nothing to install.
        /// </summary>
        public bool IsAvailable => Outcome == UpdateCheckOutcome.Available && Update != null;
        public static UpdateCheck UpToDate() => new() { Outcome = UpdateCheckOutcome.UpToDate };
        public static UpdateCheck Available(UpdateInfo update) => new() { Outcome = UpdateCheckOutcome.Available, Update = update };
        public static UpdateCheck Failed(string error) => new() { Outcome = UpdateCheckOutcome.Failed, Error = error };
    }
}
