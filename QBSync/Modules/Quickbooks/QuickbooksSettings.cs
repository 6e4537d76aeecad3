/*
 * Holds the configured company file path; EffectiveCompanyFile gives it trimmed, or empty when
 * blank.
 */
namespace QBSync.Modules.Quickbooks
{
    public class QuickbooksSettings
    {
        public string CompanyFile { get; set; }
        public string EffectiveCompanyFile => !string.IsNullOrWhiteSpace(CompanyFile) ? CompanyFile.Trim() : string.Empty;
    }
}
